/*
 * Marks a curve point in the Scene view by drawing a sphere gizmo at its position, sized and
 * coloured by the hidden fields, when showGizmo is on.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour
{
    [HideInInspector]
    public bool showGizmo = true;
    [HideInInspector]
    public float gizmoSize = 0.1f;
    [HideInInspector]
    public Color gizmoColor = new Color(1, 0, 0, 0.5f);

    private void OnDrawGizmos()
    {
        if(showGizmo)
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawSphere(transform.position, gizmoSize);
        }
    }

    private void OnDrawGizmosSelected()
    {
        _ = transform.parent != null && transform.parent.GetComponent<CurvedLineRenderer>() != null;
    }
}
