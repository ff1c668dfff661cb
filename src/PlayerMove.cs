/*
 * Moves the player with a CharacterController from camera-relative input, plus jumping and
 * gravity. Each frame the speed is halved while the player is near an ice tower or glue, or while
 * a timed slow lasts. A speed boost raises it, less so for MOAB-class players, who also move at
 * 65% and cannot be slowed. The static fields are shared with PlayerHealth, which reads the slow
 * state and supplies the MOAB and health values.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMove : MonoBehaviour
{
    /// <summary>
    /// Start sets both speeds to 6, so these initializers only matter before Start runs.
    /// </summary>
    public static float playerSpeed = 8f;
    public static float playerMaxSpeed = 8f;
    public static float slowedDownPlayerSpeed = 4f;
    /// <summary>
    /// Set by other scripts and counted down here; a small negative leftover counts as not slowed.
    /// </summary>
    public static float playerSlowedTimeRemaining = 0f;
    private float jumpHeight = 1f;
    private float gravityValue = -9.81f;
    public static string slowingReason;
    private CharacterController controller;
    private Vector3 playerVelocity;
    private bool groundedPlayer;
    private Transform cameraTransform;
    public static bool isPlayerFrozen;

    private void Start()
    {
        slowingReason = "nothing";
        controller = GetComponent<CharacterController>();
        cameraTransform = Camera.main.transform;
        isPlayerFrozen = false;
        
        Physics.IgnoreLayerCollision(6, 7);

        playerSpeed = 6;
        playerMaxSpeed = 6;
    }

    void Update()
    {
		if(playerSlowedTimeRemaining > 0f)
        {
            playerSlowedTimeRemaining -= Time.deltaTime;
        }
        if(!isPlayerFrozen)
        {
            // Half the maximum, for example 3 when the maximum is 6.
            slowedDownPlayerSpeed = playerMaxSpeed / 2f; //Speed of, and only for, slowed players
            
            if (checkIfPlayerBeingSlowed() || playerSlowedTimeRemaining > 0f)
            {
                playerSpeed = slowedDownPlayerSpeed;
            }
            else
            {
                playerSpeed = playerMaxSpeed;
            }



            // Player Movement code
            groundedPlayer = controller.isGrounded;
            // Resetting downward speed on the ground stops gravity from building up between jumps.
            if (groundedPlayer && playerVelocity.y < 0)
            {
                playerVelocity.y = 0f;
            }

            Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            // Caps the length at 1 so a diagonal is not faster, while a partial stick tilt keeps
            // its smaller length.
            if (move.sqrMagnitude > 1f)
            {
                move.Normalize();
            }
            move = move.x * cameraTransform.right.normalized + move.z * cameraTransform.forward.normalized;
            // Flattened so a camera pitched up or down does not push the player into the air.
            move.y = 0f;

            float moveSpeed = playerSpeed;
            if (BloonAbilityController.isSpeedBoostActive)
            {
                if (PlayerHealth.MOABHealth <= 0)
                {
                    // The boost is added on top: at speed 6 with multiplier 0.5, a plain bloon
                    // moves at 9 and a MOAB-class player at 7 before the 65% cut.
                    moveSpeed = playerSpeed + (playerSpeed * BloonAbilityController.speedBoostMultiplier);
                }
                else
                {
                    moveSpeed = playerSpeed + ((playerSpeed * BloonAbilityController.speedBoostMultiplier)/3);
                }
            }
            // In multiplayer, horizontal movement waits until the MultiplayerRoundController on
            // this object reports the game started, but gravity and jumping still run.
            if (SingleOrMultiSelect.SingleOrMulti != "Multiplayer")
            {
                if(PlayerHealth.MOABHealth <= 0)
                {
                    controller.Move(move * Time.deltaTime * moveSpeed);
                }
                else
                {
                    controller.Move(move * Time.deltaTime * (moveSpeed * 0.65f));
                }
            }
            else if (SingleOrMultiSelect.SingleOrMulti == "Multiplayer" && gameObject.GetComponent<MultiplayerRoundController>().isGameStarted)
            {
                if (PlayerHealth.MOABHealth <= 0)
                {
                    controller.Move(move * Time.deltaTime * moveSpeed);
                }
                else
                {
                    controller.Move(move * Time.deltaTime * (moveSpeed * 0.65f));
                }
            }

            if (Input.GetButtonDown("Jump") && groundedPlayer)
            {
                // Gives the upward speed that reaches the jump height: with height 1 and gravity
                // -9.81, that is sqrt(29.43), about 5.4.
                playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);
            }

            playerVelocity.y += gravityValue * Time.deltaTime;
            controller.Move(playerVelocity * Time.deltaTime);
        }
    }

    /// <summary>
    /// MOAB-class players are never slowed. An ice tower within 8 units slows every health value
    /// except 7, the tier drawn with ZebraBloonMat, and glue within 4 units also slows. The first
    /// match sets slowingReason, and a running timed slow reports "glue".
    /// </summary>
    private bool checkIfPlayerBeingSlowed()
    {
        if(PlayerHealth.MOABHealth > 0)
        {
            slowingReason = "nothing";
            return false;
        }
        GameObject[] slowingObjects = GameObject.FindGameObjectsWithTag("SlowingObject");

        foreach (GameObject Obj in slowingObjects)
        {
            if (Obj.name == "IceMonkeyLv2(Clone)")
            {
                if(Vector3.Distance(transform.position, Obj.transform.position) < 8f && PlayerHealth.Health != 7)
                {
                    slowingReason = "ice";
                    return true;
                }
            }
            if (Obj.name == "MonkeyGlue(Clone)")
            {
                if (Vector3.Distance(transform.position, Obj.transform.position) < 4f)
                {
                    slowingReason = "glue";
                    return true;
                }
            }
        }
        if (playerSlowedTimeRemaining > 0f)
        {
            slowingReason = "glue";
            return true;
        }
        slowingReason = "nothing";
        return false;
    }
}
