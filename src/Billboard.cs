using UnityEngine;

public class Billboard : MonoBehaviour {
    private float prevCamAngle;
    public bool x_axis;
    public bool y_axis;

    // Use this for initialization
    void Start() {
        // Starts facing the camera's yaw; later frames rotate only by the change in yaw, so any
        // initial rotation of the object is kept.
        this.prevCamAngle = Camera.main.transform.eulerAngles.y;
        transform.RotateAround(transform.position, Vector3.up, prevCamAngle);
    }

    // Update is called once per frame
    void Update() {
        if(y_axis) {
            // current camera angle
            float curCamAngle = Camera.main.transform.eulerAngles.y;

            // if theres a change in cam angle, update transformation
            if(prevCamAngle != curCamAngle) {
                // Rotating by the difference in yaw keeps the object's own pitch and roll. The
                // difference can jump by about 360 when the angle wraps, which makes a full turn
                // with no visible change.
                transform.RotateAround(transform.position, Vector3.up, curCamAngle - prevCamAngle);
                prevCamAngle = curCamAngle;
            }
        }

        if(x_axis) {
            // current camera angle
            float curCamAngle = Camera.main.transform.eulerAngles.x;

            Quaternion q = this.transform.rotation;
            // The pitch is copied directly from the camera, so x_axis replaces the object's pitch
            // rather than adding to it.
            q.eulerAngles = new Vector3(curCamAngle, q.eulerAngles.y, q.eulerAngles.z);
            this.transform.rotation = q;
        }


    }
}
