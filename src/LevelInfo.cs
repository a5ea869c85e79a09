/*
 * Keeps a level's records of placed actors, each with an editor window id and rect and flags
 * marking triggers and spawners, plus serialized group data, and answers waypoint queries against
 * the scene. OnCreatePlacableActor adds records, and OnDestroyPlacableActor or
 * ArrangePlacableActor removes them, so the list holds at most one record per actor. Waypoint
 * lookups search objects tagged "WayPoint" on every call, so the level keeps no cached waypoint
 * list.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class LevelInfo : GameActor {

    public string					ActName;
	public DemolitionBomb[]			demolitionBombList;
	public GameObject[]				demolitionBombIcon;

    [UnityEngine.SerializeField]
    public System.Collections.Generic.List<ActorPlaceData> placeActorData = new System.Collections.Generic.List<ActorPlaceData>();
    [UnityEngine.SerializeField]
    public List<ActorGroupData> groupData = new List<ActorGroupData>();

    [System.NonSerialized]
    public Dictionary<int, ActorPlaceData> dicActorData = new System.Collections.Generic.Dictionary<int, ActorPlaceData>();

    public int ActorIDStartIndex = 11;

    override protected void StartActor() {
    }

    override protected void ActorTick( float timeDelta , float timeCurrent ){
    }

    #region OnCreatePlacableActor
    /// <summary>
    /// Returns null both for a null actor and for one already recorded, so a null result does not
    /// tell the caller which case applied. A new record gets a 250x200 window at the origin.
    /// </summary>
    public ActorPlaceData OnCreatePlacableActor( GameActor actor ){
        if( actor == null ){
            return null;
        }

        //same actor can't be add two ( or more )
        if( GetPlaceData ( actor ) == null ){
            ActorPlaceData newplacedata = new ActorPlaceData();
            newplacedata._actor = actor;
            newplacedata._bIsTrigger = actor.IsSameOrSubClass( typeof(GameTrigger) );
            newplacedata._bIsSpawner = actor.IsSameOrSubClass( typeof(ActorSpawner) );
            // The id is taken before the record is appended, because MakePlaceActorWindowID scans
            // the current list.
            newplacedata._windowid   = MakePlaceActorWindowID();
            newplacedata._windowRect = new Rect( 0 , 0 , 250 , 200 );
            placeActorData.Add( newplacedata );
            return newplacedata;
        }
        return null;
    }
    #endregion

    #region OnDestroyPlacableActor
    public void OnDestroyPlacableActor( GameActor actor ){
        if( actor == null ){
            return;
        }
        ActorPlaceData actorplaceData = GetPlaceData( actor );
        if( actorplaceData != null ){
            placeActorData.Remove( actorplaceData );
        }
    }
    #endregion

    #region ArrangePlacableActor
    /// <summary>
    /// Drops records whose actor reference has become null.
    /// </summary>
    public void ArrangePlacableActor () {
        for( int i = 0 ; i < placeActorData.Count ; i++ ){
            if( placeActorData [ i ]._actor == null ){
                placeActorData.Remove( placeActorData [ i ]);
                // Removal shifts later records down one slot, so i steps back to check the record
                // that now sits at slot i.
                --i;
            }
        }
    }
    #endregion

	public void ClearPlacableActorData(){
		if(placeActorData != null) {
			placeActorData.Clear ();
		}
	}

    #region MakePlaceActorWindowID
    /// <summary>
    /// Returns one more than the highest id in use, so an empty list gives 0 (-1 + 1), and ids {0,
    /// 3} give 4. Gaps left by removed records are not reused.
    /// </summary>
    public int MakePlaceActorWindowID () {
        int result = -1;
        for( int i = 0 ; i < placeActorData.Count ; i++ ){
            if ( placeActorData [ i ]._windowid > result ){
                result = placeActorData [ i ]._windowid;
            }
        }
        return result + 1;
    }
    #endregion

    /// <summary>
    /// Linear search by reference that returns the first match.
    /// </summary>
    public ActorPlaceData GetPlaceData ( GameActor actor ){
        for( int i = 0 ; i < placeActorData.Count ; i++ ){
            if ( placeActorData [ i ]._actor == actor  ){
                return placeActorData [ i ];
            }
        }
        return null;
    }

    /// <summary>
    /// When checkTeamID is 0 or more, a waypoint is skipped if its team is neither -1 nor
    /// checkTeamID. The default of -1 turns this filter off.
    /// </summary>
    public WayPoint FindClosestWayPoint ( Vector3 startloc , int checkTeamID = -1 ){
        var waypointList = GameObject.FindGameObjectsWithTag ( "WayPoint" );
        GameObject result = null;
        // Squared distances are compared, which gives the same ordering as true distances without
        // a square root. This start value means a waypoint farther than 10000 units is never
        // chosen.
        float distance = 100000000;
        for( int i = 0 ; i < waypointList.Length ; i++ ){
            if( 0 <= checkTeamID ) {
                WayPoint wayPoint = waypointList [ i ].GetComponent<WayPoint>();
                if ( wayPoint.GetTeamID() != -1 && wayPoint.GetTeamID() != checkTeamID ){
                    continue;
                }
            }
            float newdistance = ( waypointList[i].transform.position - startloc ).sqrMagnitude;
            if ( newdistance < distance ){
                result = waypointList[i];
                distance = newdistance;
            }
        }
        // Returns null when no tagged waypoint passes the filter and the distance limit.
        if( result == null ){
            return null;
        }

        return result.GetComponent<WayPoint>();
    }

    public GameObject[] FindWayPoint () {
        var waypointList = GameObject.FindGameObjectsWithTag ( "WayPoint" );
        return waypointList;
    }

    #region ActorData
    [System.Serializable]
    public class ActorPlaceData {
        public int _windowid = 0;

        public GameActor _actor;
        public bool _bIsTrigger;
        public bool _bIsSpawner;
        public Rect _windowRect = new Rect ();

        //for function tree
        public int _treedepth = -1;
        public int _treeorder = -1;

        public List<int> inputs = new List<int>();
        public List<int> outputs = new List<int>();
    }
    #endregion

    #region ActorGroupData
    [System.Serializable]
    public class ActorGroupData {
        public int _windowid = 0;
        public Rect _windowRect = new Rect();

        public List<int> _groupActors = new List<int>();
    }
    #endregion
}
