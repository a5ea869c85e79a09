/*
 * Tags a scene object with a market waypoint type, None by default.
 */
using UnityEngine;

public class MarketWaypointType : MonoBehaviour
{
    public EMarketWaypointType wayType = EMarketWaypointType.None;
}
