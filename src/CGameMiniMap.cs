/*
 * Draws a minimap strip 500 units wide that maps the stage's horizontal extent. Init must run
 * first, once the main camera and CCommon.curStageData are ready, because it fixes the left edge
 * and the total world width that Update divides by. Every 0.1 seconds Update resizes and moves the
 * viewport rectangle to the camera's visible span. It then destroys all old markers and creates
 * one per object tagged Player, Monster or Neutral, choosing the prefab by object name or by the
 * unit's multiplier. A world x maps to -250 + (x - left) / totalWidth * 500, so left maps to -250
 * and left + totalWidth maps to +250.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameMiniMap : MonoBehaviour {
	public GameObject basePrefab;
	public GameObject summonGatePrefab;
	public GameObject unitPrefab;
	public GameObject enemyUnitPrefab;
	public GameObject towerPrefab;
	public GameObject enemyTowerPrefab;
	public GameObject enemyBossPrefab;
	public GameObject towerNeutral;

	public UISprite screenObject;

	// 초(업데이트 시간 관리 변수)
	private float updateTime;

	private float add;
	private float left;
	private float totalWidth;

	List<GameObject> objList = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
	
	}

	public void Init () { 
		// 화면에 표시되고 있는 영역 확보
		Vector3 leftVec = Camera.main.ScreenToWorldPoint( new Vector3( 0, 0 ) );
		
		// 스테이지 영역 확보( 카메라가 움직일 수 있는 영역 )
		add = Mathf.Abs(leftVec.x+6f);
		left =leftVec.x;
		
		// 미니맵의 스테이지의 전체 길이
		totalWidth = 16f * CCommon.curStageData.stageSize + (add*2);
	}
	
	// Update is called once per frame
	void Update () {
		// 미니맵은 모든 것을 표시하므로 실행시 부하가 너무크다
		// 따라서 시간을 체크해서 0.1초마다 업데이트 하도록 한다
		updateTime+=Time.smoothDeltaTime;
		// Time accumulates from smoothDeltaTime and resets to 0, so any excess beyond 0.1 is
		// dropped rather than carried over.
		if ( updateTime < 0.1f ) {
			return;
		}
		updateTime=0f;
		// 화면에 표시되고 있는 영역 확보
		Vector3 leftVec = Camera.main.ScreenToWorldPoint( new Vector3( 0, 0 ) );
		Vector3 rightVec = Camera.main.ScreenToWorldPoint( new Vector3( Screen.width, 0 ) );
		// 가운데 X 위치 확보
		float center=(leftVec.x + rightVec.x)/2;
		
		// 화면 표시영역 키우고 줄이기( 가로 )
		float width = rightVec.x - leftVec.x;
		// A visible span of 20 world units out of 88 gives (int)(20/88*500) = 113 minimap units,
		// truncated from 113.6.
		screenObject.width = (int)(width / totalWidth * 500f);

		// 표시 위치 조절
		screenObject.transform.localPosition = new Vector3(-250+(center-left)/totalWidth*500,0,0);
		
		// 캐릭터 위치 조절(Player);
		for ( int i=0 ; i < objList.Count ; i++ ){
			// Markers are rebuilt from scratch each tick rather than moved, so objects spawned or
			// destroyed since the last tick show up correctly.
			Destroy( objList[i] );
		}
		objList.Clear();

		GameObject[] gos = GameObject.FindGameObjectsWithTag( "Player" );

		GameObject createObj = null;
		for ( int i=0 ; i < gos.Length ; i++ ){ 
			// Names must match exactly, including the "(Clone)" suffix Unity gives instantiated
			// objects; any other Player-tagged name falls to the unit marker.
			if ( gos[i].name.Equals( "GemStone(Clone)" ) ) {
				createObj = (GameObject)Instantiate( basePrefab );
				createObj.transform.parent = gameObject.transform;
				createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,0,0);
				createObj.transform.localScale = new Vector3(1,1,1);
			}else if ( gos[i].name.Equals( "PlayerTowerArcher(Clone)" ) || 
			           gos[i].name.Equals( "PlayerTowerCannon(Clone)" ) ||
			           gos[i].name.Equals( "NeutralTowerArcher(Clone)" ) || 
			           gos[i].name.Equals( "NeutralTowerCannon(Clone)" ) ) {
				createObj = (GameObject)Instantiate( towerPrefab );
				createObj.transform.parent = gameObject.transform;
				createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,0,0);
				createObj.transform.localScale = new Vector3(1,1,1);
			}else{
				createObj = (GameObject)Instantiate( unitPrefab );
				createObj.transform.parent = gameObject.transform;
				// Only units keep a vertical offset, scaled by 5 (y = 2 gives 10); bases and
				// towers sit at y = 0.
				createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,gos[i].transform.position.y*5f,0);
				createObj.transform.localScale = new Vector3(1,1,1);
			}
			objList.Add( createObj );
		}
		
		// 캐릭터 위치 조절(Monster);
		gos = GameObject.FindGameObjectsWithTag( "Monster" );
		for ( int i=0 ; i < gos.Length ; i++ ){ 
			if ( gos[i].name.Equals( "SummonGate(Clone)" ) ) {
				createObj = (GameObject)Instantiate( summonGatePrefab );
				createObj.transform.parent = gameObject.transform;
				createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,0,0);
				createObj.transform.localScale = new Vector3(1,1,1);
			}else if ( gos[i].name.Equals( "MonsterTowerArcher(Clone)" ) || 
			          gos[i].name.Equals( "MonsterTowerCannon(Clone)" ) ||
			          gos[i].name.Equals( "NeutralTowerArcher(Clone)" ) || 
			          gos[i].name.Equals( "NeutralTowerCannon(Clone)" ) ) {
				// The neutral tower names also appear in this list, so a neutral tower tagged
				// Monster gets the enemy tower marker.
				createObj = (GameObject)Instantiate( enemyTowerPrefab );
				createObj.transform.parent = gameObject.transform;
				createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,0,0);
				createObj.transform.localScale = new Vector3(1,1,1);
			}else{
				// Every other Monster-tagged object must carry a CUnit; a multiplier above 1 picks
				// the boss marker.
				if ( gos[i].GetComponent<CUnit>().GetMulti() > 1f ) {
					createObj = (GameObject)Instantiate( enemyBossPrefab );
				}else{
					createObj = (GameObject)Instantiate( enemyUnitPrefab );
				}
				createObj.transform.parent = gameObject.transform;
				createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,gos[i].transform.position.y*5f,0);
				createObj.transform.localScale = new Vector3(1,1,1);
			}
			objList.Add( createObj );
		}
		
		// 캐릭터 위치 조절(Neutral);
		gos = GameObject.FindGameObjectsWithTag( "Neutral" );
		for ( int i=0 ; i < gos.Length ; i++ ){ 
			// Every Neutral-tagged object gets the neutral tower marker, pinned at y = 0 whatever
			// its name.
			createObj = (GameObject)Instantiate( towerNeutral );
			createObj.transform.parent = gameObject.transform;
			createObj.transform.localPosition = new Vector3(-250+(gos[i].transform.position.x-left)/totalWidth*500,0,0);
			createObj.transform.localScale = new Vector3(1,1,1);
			objList.Add( createObj );
		}
	}
}
