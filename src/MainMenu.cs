using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenu : MonoBehaviour
{
    [SerializeField] GameController controller;
    [SerializeField] Camera menuCam;
    [SerializeField] float camMinRot;
    [SerializeField] float camMaxRot;
    [SerializeField, Range(0, 1)] float camSpeedFactor;
    // Start is called before the first frame update
    void Start()
    {
        // Flips the background between past and future every 5 seconds, starting 5 seconds after
        // load.
        InvokeRepeating("Switch", 5, 5);
    }

    // Update is called once per frame
    void Update()
    {
        //Handles the Camera Spin
        float t = (Mathf.Sin(Time.time * camSpeedFactor) + 1) / 2;
        // t stays in 0..1, so yaw swings between the two limits; the factor slows the sway, e.g.
        // 0.5 takes twice as long to swing from one limit to the other.
        float rot = Mathf.Lerp(camMinRot, camMaxRot, t);

        menuCam.transform.eulerAngles = new Vector3(menuCam.transform.eulerAngles.x, rot, menuCam.transform.eulerAngles.z);
    }

    public void PlayOnePlayer()
    {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.uiSelect, this.transform.position);
        SceneManager.LoadScene(1);
    }

    public void Quit()
    {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.uiOK, this.transform.position);
        Application.Quit();
    }

    private void Switch()
    {
        controller.ChangeTime();
    }
}
