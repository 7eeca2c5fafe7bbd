/*
 * A ParticlesAutodestructPoolable with no added members, so it behaves the same way.
 */
using UnityEngine;

public class OneUseParticlesAutodestructPoolable : ParticlesAutodestructPoolable
{
}
