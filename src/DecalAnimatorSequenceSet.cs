/*
 * Component holding the sequences that a DecalAnimator looks up by index and by name.
 */
using UnityEngine;

public class DecalAnimatorSequenceSet : MonoBehaviour
{
    public DecalAnimatorSequence[] sequences;
}
