/*
 * Draws a smooth curve through a chain of control objects, in the editor as well as in play, by
 * joining one quadratic Bezier segment per run of three consecutive points. Start sets the
 * LineRenderer to world space with an unlit material, and Update then reads the control point
 * positions every frame and rewrites every vertex. Each segment runs from the midpoint of its
 * first two points to the midpoint of its last two, with the middle point as the pull, so
 * neighbouring segments meet at shared midpoints.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(LineRenderer))]
[ExecuteInEditMode]
public class Bezier_Spline : MonoBehaviour{
    public List<GameObject> controlPoints=new List<GameObject>();
    public Color color=Color.white;
    public float width=0.2f;
    public int numberOfPoints=20;
    private LineRenderer lineRenderer;

    void Start()
    {
        lineRenderer=GetComponent<LineRenderer>();
        lineRenderer.useWorldSpace=true;//Maybe, there are some problems with local space
        lineRenderer.material=new Material(Shader.Find("Sprites/Default"));
    }

    void Update()
    {
        if( lineRenderer==null || controlPoints==null || controlPoints.Count<3 ) return; //At least 3 control points

        lineRenderer.startColor=color;
        lineRenderer.endColor=color;
        lineRenderer.startWidth=width;
        lineRenderer.endWidth=width;
        if(numberOfPoints<2)
            numberOfPoints=2;
        // Each segment gets numberOfPoints vertices, so 4 control points at 20 points each gives 2
        // segments and 40 positions.
        lineRenderer.positionCount=numberOfPoints*(controlPoints.Count-2);

        //Loop throu each set of controll points
        for(int i=0;i<controlPoints.Count-2;i++){
            // A missing control point stops the fill for this frame, leaving the remaining
            // positions as they were.
            if(controlPoints[i]==null || controlPoints[i+1]==null || controlPoints[i+2]==null) return;
            Vector3 A=0.5f*(controlPoints[i].transform.position+controlPoints[i+1].transform.position);
            Vector3 B=controlPoints[i+1].transform.position;
            Vector3 C=0.5f*(controlPoints[i+1].transform.position+controlPoints[i+2].transform.position);
            Vector3 forwardStep;
            float t;
            // Earlier segments step by 1/n and stop short of t=1 because the next segment starts
            // at that same midpoint; with n=20, t runs 0 to 0.95.
            float delta=1f/(numberOfPoints);
            // The last segment steps by 1/(n-1) so t reaches exactly 1 and the curve ends at C;
            // with n=20 the step is 1/19.
            if(i==controlPoints.Count-3){
                delta=1f/(numberOfPoints-1f);
            }
            //Loop throgh each line segment
            for(int j=0;j<numberOfPoints;j++){
                t=j*delta;
                // Quadratic Bezier blend of A, B and C at t.
                forwardStep=((1-t)*(1-t)*A)+(2*(1-t)*t*B)+(t*t*C);
                lineRenderer.SetPosition(j+(i*numberOfPoints),forwardStep);
            }
        }
    }
}
