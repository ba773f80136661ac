/*
 * Moves and turns this object toward a target every physics step, either snapping to its pose or
 * easing toward it with separate position and rotation rates. When wall clipping is on, a sphere
 * cast from a start point toward the target pulls the goal back in front of any hit. Awake caches
 * the transform and snaps once; FixedUpdate picks the goal and then applies damping.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SmoothFollow - Класс плавного следования
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    [SerializeField] 
    public Transform target;

    /// <summary>
    /// Use damping section
    /// </summary>
    public bool useDamping = true;
    [SerializeField] 
    public float positionDamping;
    [SerializeField] 
    public float rotationDamping;

    /// <summary>
    /// WallClip variables
    /// </summary>
    [Header("WallClip")]
    public bool useWallClip;
    public LayerMask wallClipMask;
    public float sphereCastRadius = 0.3f;
    public Transform wallClipStartPos;
    public Renderer[] transparentRenderers;
    public AnimationCurve transparencyByDistanceCurve;
    public List<Material> materials;

    /// <summary>
    /// Caches the transform and hides the inherited property, so every use in this class reads the
    /// cached one.
    /// </summary>
    private new Transform transform;
        
    void Awake()
    {
        transform = base.transform;
        if (target)
            transform.Set(target, false, false);
    }   
    
    void FixedUpdate() 
    {
        if (!target)
            return;

        Vector3 position = target.position;

        // Wall clipping reads wallClipStartPos, so it must be set whenever useWallClip is on.
        if (useWallClip)
            position = WallClipPosition();

        if (useDamping)
        {
            // The factor is deltaTime times damping: a 0.02 step with damping 5 covers 10% of the
            // remaining gap each step; Lerp clamps factors above 1.
            position = Vector3.Lerp(transform.position, position, Time.deltaTime * positionDamping);
            transform.position = position;

            // Blends rotation by how far the follower is along the start-to-target line: 0 uses
            // the start rotation, 1 the target's. With no start point, the target's is used.
            float dist = wallClipStartPos ? (transform.position - wallClipStartPos.position).magnitude / (wallClipStartPos.position - target.position).magnitude : 1f;
            var wallClipRot = wallClipStartPos ? Quaternion.Lerp(wallClipStartPos.rotation, target.rotation, dist) : target.rotation;

            transform.rotation = Quaternion.Lerp(transform.rotation, wallClipRot, Time.deltaTime * rotationDamping);
        }
        else
        {
            transform.Set(target, false, false);
        }
    }
        
    Vector3 WallClipPosition()
    {
        Vector3 diff = target.position - wallClipStartPos.position;
        // The ray starts one radius behind the start point so a wall right at the start is still
        // hit.
        Ray ray = new Ray(wallClipStartPos.position - diff.normalized * sphereCastRadius, diff);

        RaycastHit hit;

        if (Physics.SphereCast(ray, sphereCastRadius, out hit, diff.magnitude + sphereCastRadius, wallClipMask, QueryTriggerInteraction.Ignore))
        {
            // The goal sits six radii before the hit: radius 0.3 and hit distance 4 give 2.2 units
            // from the start point.
            return wallClipStartPos.position + diff.normalized * (hit.distance - sphereCastRadius * 6.0f);
        }
        return target.position;
    }
}
