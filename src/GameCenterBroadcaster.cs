/*
 * An empty component that adds nothing to MonoBehaviour's behavior.
 */
using UnityEngine;

public class GameCenterBroadcaster : MonoBehaviour
{
}
