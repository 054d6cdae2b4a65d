/*
 * Turns its object off as soon as its particle system has nothing left alive.
 */
using UnityEngine;

public class ParticleDisable : MonoBehaviour
{
    void LateUpdate()
    {
        var particle = GetComponent<ParticleSystem>();
        if (!particle.IsAlive())
        {
            gameObject.SetActive(false);
        }
    }
}
