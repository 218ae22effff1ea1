/*
 * Drives a start screen and keeps a camera inside a map's bounds. Awake caches the screen size,
 * the camera found by the name "Main Camera" and a drag speed taken from its orthographic size.
 * Start widens the Items child's x position by the screen aspect, sets this object's local x to 5
 * and starts a coroutine that swaps the Loading child for TapToStart after three seconds. Each
 * frame Update slides the object left until its local x drops to -1 or below, then clamps cam so
 * its view stays within mymap.
 */
using UnityEngine;
using System.Collections;

public class DragCam : MonoBehaviour {

    public bool canDrag = true;
    private float screenX, screenY;
    private Camera mycam;
    public Transform cam, mymap;
    private bool tileLeft, tileRight, tileTop, tileBottom;
    private float dragSpeed;

    private ScreenOrientation orientation;

    void Awake () {

        screenX = Screen.width;
        screenY = Screen.height;

        mycam = GameObject.Find ("Main Camera").GetComponent<Camera> ();
        dragSpeed = mycam.orthographicSize / 10f;
        orientation = Screen.orientation;
    }
    void Start()
    {
        // Example: an aspect of exactly 1.77686 gives a factor of 1 and leaves Items where it is,
        // while a wider screen scales its x proportionally further out.
        float aspectFactor = Camera.main.aspect / 1.77686f;

        Vector3 temp = transform.FindChild("Items").transform.position;
        temp.x = temp.x * aspectFactor;

        transform.FindChild("Items").transform.position = temp;

        StartCoroutine(ShowTap());
        transform.localPosition = new Vector3(5, transform.localPosition.y, transform.localPosition.z);
    }
    IEnumerator ShowTap()
    {
        yield return new WaitForSeconds(3);
        transform.FindChild("Start").FindChild("Loading").gameObject.SetActive(false);
        transform.FindChild("Start").FindChild("TapToStart").gameObject.SetActive(true);
    }

    void Update () {
        // The slide is 0.01 per frame, so it depends on frame rate; from the start value of 5 it
        // takes about 600 frames to pass -1.
        if (transform.localPosition.x > -1)
        {
            Vector3 P = transform.localPosition;
            P.x -= 0.01f;
            transform.localPosition = P;
        }
        ClampCam();
    }

    void ClampCam () {
        Vector3 v3 = cam.position;
        // The visible world width is the gap between the camera's right and left screen edges, and
        // half of it is kept inside map edges at position ± localScale.x × 10. Example: map at x 0
        // with scale 2 has edges at ±20; a view 10 wide clamps cam x to [-15, 15].
        v3.x = Mathf.Clamp 
            (cam.position.x, mymap.position.x - mymap.localScale.x * 10 + (mycam.ScreenToWorldPoint (new Vector3 (mycam.pixelWidth, 0.5f, cam.position.y)).x - mycam.ScreenToWorldPoint (new Vector3 (0, 0.5f, cam.position.y)).x) / 2, mymap.position.x + mymap.localScale.x * 10 - (mycam.ScreenToWorldPoint (new Vector3 (mycam.pixelWidth, 0.5f, cam.position.y)).x - mycam.ScreenToWorldPoint (new Vector3 (0, 0.5f, cam.position.y)).x) / 2);
        // The same vertically, with edges at position ± localScale.y × 5. Example: map at 0, scale
        // 2, gives ±10; a view 6 high clamps cam y to [-7, 7].
        v3.y = Mathf.Clamp 
            (cam.position.y, mymap.position.y - mymap.localScale.y * 5 + (mycam.ScreenToWorldPoint (new Vector3 (0.5f, mycam.pixelHeight, cam.position.y)).y - mycam.ScreenToWorldPoint (new Vector3 (0.5f, 0, cam.position.y)).y) / 2, mymap.position.y + mymap.localScale.y * 5 - (mycam.ScreenToWorldPoint (new Vector3 (0.5f, mycam.pixelHeight, cam.position.y)).y - mycam.ScreenToWorldPoint (new Vector3 (0.5f, 0, cam.position.y)).y) / 2);
        cam.position = v3;
    }
}
