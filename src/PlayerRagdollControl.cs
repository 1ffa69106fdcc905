/*
 * Manages the player's ragdoll. Start gathers every child Rigidbody and Collider, sets drag, then
 * disables all colliders except those tagged PlayerHitBox so the animated body stays inert. On
 * death, Player sets the static speed and calls EnableRagdoll, which turns every collider on and
 * pushes the hips along x by 8000·speed. Revival calls ResetForces and then DisableRagdoll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerRagdollControl : MonoBehaviour
{
    private const float DELAY = 0.1f;

    private List<Rigidbody> ragdoll;
    private List<Collider> colliders;

    public Rigidbody hips;
    /// <summary>
    /// Static and written by Player.OnPlayerDead from the animator's Blend value before
    /// EnableRagdoll reads it.
    /// </summary>
    public static float speed;

    // Use this for initialization
    void Start()
    {
        // The lists must exist before Disable, Enable or ResetForces run; those methods use them
        // without a null check.
        ragdoll = GetRagdoll();
        colliders = GetRagdollColliders();
        DisableRagdoll();
    }

    public void ResetForces()
    {
        for (int i = 0; i < ragdoll.Count; i++)
        {
            // Keeps only horizontal velocity and clears vertical, depth and spin, so a revived
            // body isn't flung.
            ragdoll[i].velocity = new Vector3(ragdoll[i].velocity.x, 0f, 0f);
            ragdoll[i].angularVelocity = Vector3.zero;
        }
    }

    IEnumerator AddExplosionForces()
    {
        hips.AddForce(2000f * speed, 0f, 0f);
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < ragdoll.Count; i++)
        {
            Debug.Log(ragdoll[i].name + " velocity: " + ragdoll[i].velocity);
            Debug.Log(ragdoll[i].name + " angularVelocity: " + ragdoll[i].angularVelocity);
        }
    }

    IEnumerator EnableColliders()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < colliders.Count; i++)
        {
            colliders[i].enabled = true;
        }
    }

    // Get all the ragdoll bits
    List<Rigidbody> GetRagdoll()
    {
        Rigidbody[] r = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody b in r)
        {
            // The drag values are applied once here, to every child rigidbody, including ones that
            // belong to no ragdoll limb.
            b.drag = 1f;
            b.angularDrag = .5f;
        }

        return new List<Rigidbody>(r);
    }

    List<Collider> GetRagdollColliders()
    {
        Collider[] c = GetComponentsInChildren<Collider>();
        return new List<Collider>(c);
    }

    // Disable all the physics on each bit of ragdoll
    public void DisableRagdoll()
    {
        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i].tag != "PlayerHitBox")
            {
                colliders[i].enabled = false;
            }
        }
    }
    // Enable all the physics on each bit of ragdoll
    public void EnableRagdoll()
    {
        for (int i = 0; i < colliders.Count; i++)
        {
            colliders[i].enabled = true;
        }
        hips.AddForce(8000f * speed, 0f, 0f);
    }
}
