/*
 * Lets the player slide the ball sideways by dragging it during their turn. It converts the
 * pointer position to world space and keeps the ball's height and depth fixed.
 */
using UnityEngine;

public class BallController : MonoBehaviour{

    private GameManager GameManager;
    private Vector3 oldPosition;
    private Vector3 newPosition;
    private Vector3 screenPoint;
    private Vector3 offset;
    public float dragThreshold = 30f;

    // Use this for initialization
    void Start()
    {
        this.GameManager = GameManager.instance;
    }

    void OnMouseDown()
    {
        oldPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Keeps the gap between the ball and the touch point, so the ball holds its grip offset
        // instead of snapping its centre under the pointer.
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }

    void OnMouseDrag()
    {
        if(this.GameManager.myTurn)
        {
            var currentScreenPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            var yPositionDelta = Mathf.Abs(oldPosition.y - currentScreenPosition.y);

            // Ignores drags that stray dragThreshold pixels or more vertically from the press
            // point, so only mostly horizontal motion moves the ball.
            if (Mathf.Abs(yPositionDelta) < dragThreshold)
            {
                newPosition = Camera.main.ScreenToWorldPoint(currentScreenPosition) + offset;
                // For example, a computed x of 0.8 becomes 0.5.
                newPosition.x = Mathf.Clamp(newPosition.x, -0.5f, 0.5f);
                newPosition.z = transform.position.z;
                newPosition.y = transform.position.y;
                transform.position = newPosition;
                // Resets the GameManager hold timer while the player is positioning the ball.
                this.GameManager.clickTimer = 0;
            }

        }//endif GameManager.myTurn
    }
}
