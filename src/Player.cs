/*
 * Drives the local player's character. Joystick input and mouse drags turn it, a
 * CharacterController moves it, and matching animations and a run sound are played. Each physics
 * step Data copies this player's server entry serverData.list[i] into HP, the S values and State,
 * and starts the death sequence when State first becomes "Dead". Trigger callbacks pick an
 * OtherPlayer in range as the current target, which PlayerUI shows and the skill buttons use.
 * Update reads playerUI.joystick, so playerUI must be set first; PlayerUI.SetUI assigns it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Player : MonoBehaviour {
    public string Name;
    public string Doing = "Idle";
    public string NewDoing;
    public int Blood = 5;
    public float speed = 1f;
    public float jumpSpeed = 12f;
    public float gravity = 20f;
    public float rotateSpeed = 5f;
    /// <summary>
    /// Kept between frames so airborne movement keeps its direction and gathers gravity.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    public string State;
    /// <summary>
    /// Index of this player's entry in serverData.list.
    /// </summary>
    public int i;
    public float FullHP;
    public float HP;
    public float S0;
    public float S1;
    public float S2;
    public float S3;
    public bool LookAtTarget;
    public CharacterController controller;
    public Skills skills;
    public GameObject MyCamera;
    public Transform CameraPosition;
    private Vector3 mouseOrigin;
    public bool isRotating;
    public Animator anim;
    public bool Busy;
    public GameController GC;
    public Servers servers;
    public PlayerData playerData;
    public InGame inGame;
    public ServerData serverData;
    public PlayerUI playerUI;
    public PlayerSounds playerSounds;
    public PlayerCanvas playerCanvas;
    public GameObject Target;
    public OtherPlayer otherPlayer;
    void Start(){
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
        inGame = GameObject.FindGameObjectWithTag("InGame").GetComponent<InGame>();
        serverData = GameObject.FindGameObjectWithTag("InGame").GetComponent<ServerData>();
        controller = GetComponent<CharacterController> ();
        anim = GetComponent<Animator> ();

        //Sounds Load:
        GameObject sounds = Resources.Load<GameObject>("InGame/Player/PlayerSounds");
        GameObject ins = Instantiate(sounds, sounds.transform.position, sounds.transform.rotation);
        // Parented to the player so the sounds follow it. Dead destroys this object.
        ins.transform.SetParent(transform,false);
        playerSounds = ins.GetComponent<PlayerSounds>();

        Transform[] transforms = GetComponentsInChildren<Transform>();
        foreach(Transform t in transforms){
            if(t.gameObject.name == "Camera"){
                MyCamera = t.gameObject;

                // Copies the pose of the first descendant named "Camera"; CameraPosition must
                // already be assigned.
                CameraPosition.localPosition = MyCamera.transform.localPosition;
                CameraPosition.localRotation = MyCamera.transform.localRotation;
                break;
            }
        }
    }

    void Update(){
        if(LookAtTarget){
            // Target must be set while LookAtTarget is true. Each frame closes half of the
            // remaining angle.
            Quaternion targetRotation = Quaternion.LookRotation(Target.transform.position - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 0.5f);
        }

        // With Horizontal 1 and rotateSpeed 5, this turns 5 degrees per frame.
        transform.Rotate(0, playerUI.joystick.Horizontal * rotateSpeed, 0);
        // A drag starts only while the joystick is centred, so touching the joystick does not also
        // rotate the view.
        if(playerUI.joystick.Horizontal == 0 && playerUI.joystick.Vertical == 0){
            if(Input.GetMouseButtonDown(0)){
                mouseOrigin = Input.mousePosition;
                isRotating = true;
            }
        }

        if(!Input.GetMouseButton(0)){
            isRotating = false;
        }

        if(isRotating){
            // The drag is measured from its start point in viewport units, and the turn repeats
            // every frame while held. Dragging half the screen width gives pos.x 0.5, and with
            // rotateSpeed 5 that is 75 degrees per frame.
            Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
            transform.RotateAround(transform.position, Vector3.up, pos.x * rotateSpeed * 30f);
        }

        Move();
        if(!playerUI.GameOverBool){
            // Once the game is over this stops copying, so the state GameOver read stays fixed.
            playerUI.LastPlayerState = State;
        }
    }

    void FixedUpdate(){
        Data();
    }

    public void Data(){
        if(this.gameObject.name != Name){
            this.gameObject.name = Name;
        }
        NewDoing = GC.bring(serverData.list[i],"Doing:");
        // FullHP is taken from the first HP read only; 0 means it is not set yet.
        if(FullHP == 0f){
            // The invariant culture makes "12.5" parse the same under any locale. float.Parse
            // throws on text that is not a number.
            FullHP = float.Parse(GC.bring(serverData.list[i],"HP:"), CultureInfo.InvariantCulture);
        }
        HP = float.Parse(GC.bring(serverData.list[i],"HP:"), CultureInfo.InvariantCulture);
        S0 = float.Parse(GC.bring(serverData.list[i],"S0:"), CultureInfo.InvariantCulture);
        S1 = float.Parse(GC.bring(serverData.list[i],"S1:"), CultureInfo.InvariantCulture);
        S2 = float.Parse(GC.bring(serverData.list[i],"S2:"), CultureInfo.InvariantCulture);
        S3 = float.Parse(GC.bring(serverData.list[i],"S3:"), CultureInfo.InvariantCulture);
        // Comparing with the previous State starts Dead only on the change to "Dead", not on every
        // step while dead.
        bool wasDead = State == "Dead";
        State = GC.bring(serverData.list[i],"State:");
        if(State == "Dead" && !wasDead){
            StartCoroutine(Dead());
        }
    }

    public void Move(){
        // Input sets velocity only on the ground. In the air the last direction is kept and only
        // gravity acts.
        if (controller.isGrounded){
            moveDirection = new Vector3(playerUI.joystick.Horizontal, 0, playerUI.joystick.Vertical);
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;
        }
        
        // On the ground y restarts from 0 each frame, so this only adds a small downward push that
        // keeps the controller grounded.
        moveDirection.y -= gravity * Time.deltaTime;
        controller.Move(moveDirection * Time.deltaTime);

        // Busy, set by skills and by Dead, stops input from replacing the current animation.
        if(!Busy){
            if(playerUI.joystick.Vertical == 0 && playerUI.joystick.Horizontal == 0){
                Doing = "Idle";
                anim.Play(Doing);
            }else if(playerUI.joystick.Horizontal > 0.5f){
                Doing = "RunRight";
                anim.Play(Doing);
            }else if(playerUI.joystick.Horizontal < -0.5f){
                Doing = "RunLeft";
                anim.Play(Doing);
            }else if(playerUI.joystick.Vertical < 0){
                Doing = "RunBack";
                anim.Play(Doing);
            }else if(playerUI.joystick.Vertical > 0){
                Doing = "RunForward";
                anim.Play(Doing);
            }
        }
        // Any Doing containing "Run" plays the sound. Skill names and Idle silence it.
        if(Doing.Contains("Run")){
            playerSounds.Run.gameObject.SetActive(true);
        }else if(!Doing.Contains("Run")){
            playerSounds.Run.gameObject.SetActive(false);
        }
        
    }

    public IEnumerator Dead(){
        // Setting Busy first freezes the input animations and stops the trigger callbacks from
        // changing the target. After one second the game over screen opens and this component is
        // removed; the GameObject stays.
        Busy = true;
        anim.Play("Dead");
        yield return new WaitForSeconds(1f);
        playerUI.GameOverBool = true;
        playerUI.GameOver();
        Destroy(playerSounds.gameObject);
        Destroy(this);
    }

    void OnTriggerStay(Collider other){
        if(other.GetComponent<OtherPlayer>() != null){
            if(!other.GetComponent<OtherPlayer>().IsDead && !Busy){
                // The string "null" means no party. In a party, only players from another party
                // become targets. Solo, any living OtherPlayer does.
                if(playerData.Party != "null"){
                    if(other.GetComponent<OtherPlayer>().Party != playerData.Party){
                        otherPlayer = other.GetComponent<OtherPlayer>();
                        playerUI.TargetActive = true;
                    }
                }else{
                    otherPlayer = other.GetComponent<OtherPlayer>();
                    if(playerUI != null){
                        playerUI.TargetActive = true;
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other){
        if(other.GetComponent<OtherPlayer>() != null){
            // The target is cleared only when the leaving player is alive and this player is not
            // Busy.
            if(!other.GetComponent<OtherPlayer>().IsDead && !Busy){
                otherPlayer = null;
                if(playerUI != null){
                    playerUI.TargetActive = false;
                }
            }
        }
    }
}
