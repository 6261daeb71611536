using UnityEngine;
using UnityEngine.UI;

public class CameraScroll : MonoBehaviour
{
    public Slider speedSlider;
    public float moveSpeed = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        // Each slider change copies the slider value into moveSpeed; until the first change, the
        // Inspector value of moveSpeed applies.
        speedSlider.onValueChanged.AddListener((v) => {
            ChangeSpeed();
        });
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate (Vector3.left * Time.deltaTime * moveSpeed);
        // Past x = 112 the object snaps back to x = 0 with y and z kept, so the scroll repeats.
        if (transform.position.x > 112f)
        {
            transform.position = new Vector3(0,transform.position.y,transform.position.z);
        }
    }

    void ChangeSpeed(){
        moveSpeed = speedSlider.value;
    }
}
