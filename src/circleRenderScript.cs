/*
 * Draws a circle outline of the given radius around the object with a LineRenderer. It gives a
 * trigger CircleCollider2D the same radius so the drawn ring matches the trigger area.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(CircleCollider2D))]
public class circleRenderScript : MonoBehaviour
{
    LineRenderer lineRenderer;

    [SerializeField] private float radius = 3.5f;

    private int pointNum = 60;
    CircleCollider2D col;


    // Start is called before the first frame update
    void Start()
    {

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.startWidth = 0.1f;
        // One extra position lets the last point land on the first and close the ring.
        lineRenderer.positionCount = pointNum + 1;

        col = GetComponent<CircleCollider2D>();
        col.radius = radius;
        col.isTrigger = true;


        float initAngle = 0;
        for (int i = 0; i <= pointNum; i++)
        {
            // The angle grows before use, so the points run from 6° to 366°, which is 6° again.
            // Sine for x and cosine for y start at the top and go clockwise.
            initAngle += (360f / pointNum);
            var point = new Vector3();

            point.x = Mathf.Sin(Mathf.Deg2Rad * initAngle) * (radius) + transform.position.x;
            point.y = Mathf.Cos(Mathf.Deg2Rad * initAngle) * (radius) + transform.position.y;
            lineRenderer.SetPosition(i, point);

        }


    }
}
