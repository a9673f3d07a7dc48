/*
 * Shows a gained artifact's name and icon; SetArtifactData is the public entry and writes both the
 * label text and the sprite.
 */
using UnityEngine;

public class CEftGetArtifact : MonoBehaviour {
	public UILabel artifactName;
	public UI2DSprite icon;

	void Start () {
	
	}

	void Update () {
	
	}

	public void SetArtifactData ( string _name, Sprite _icon ) { 
		SetArtifactName( _name );
		SetArtifactIcon( _icon );
	}

	void SetArtifactName ( string _name ) { 
		artifactName.text = _name;
	}

	void SetArtifactIcon ( Sprite _icon ) { 
		icon.sprite2D = _icon;
	}
}
