/*
 * Keeps a world-space canvas turned toward the player's camera. It finds the tagged Player and its
 * child "Camera" on demand and uses that camera as the canvas worldCamera.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCanvas : MonoBehaviour
{
    public GameObject PLAYER;
    public Camera camera;
    public Text Name;

    void Start(){
        
    }

    // Update is called once per frame
    void Update(){
        if(PLAYER == null){
            PLAYER = GameObject.FindGameObjectWithTag("Player");
        }

        if(camera == null){
            // This loop has no break, so the last descendant named "Camera" is used.
            Transform[] transforms = PLAYER.GetComponentsInChildren<Transform>();
            foreach(Transform t in transforms){
                if(t.gameObject.name == "Camera"){
                    camera = t.GetComponent<Camera>();
                }
            }
        }

        if(GetComponent<Canvas>().worldCamera == null){
            GetComponent<Canvas>().worldCamera = camera;
        }
        // Turns the canvas forward axis toward the camera every frame.
        transform.LookAt(GetComponent<Canvas>().worldCamera.gameObject.transform);
    }
}
