/*
 * An empty component that adds nothing to MonoBehaviour's behavior.
 */
using UnityEngine;
using Prime31;


public class GameCenterMultiplayerBroadcaster : MonoBehaviour
{
}
