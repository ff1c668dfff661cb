/*
 * Runs one player's balloon each frame: the owning client (or the only client in singleplayer)
 * updates glue state, acid damage, regrowth and death in static fields, then sends any changed
 * values to the other players by RPC. Every copy, owned or not, then picks its model, colour,
 * overlays and fortification shell. It reads those values from the statics when it is the owner
 * and from the last values received when it is another player's copy. Acid damage wears down
 * fortification before health. When health drops below one, the player loses a life, is moved back
 * to the start point and is refilled. PlayerMove reads the same statics for glue and MOAB state,
 * and writes the slow state that this class reads.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;

/// <summary>
/// Drives the local balloon's health, shielding, acid damage, regrowth and lives, and mirrors them
/// to other players. Most state is static, so only one player's own instance should run per scene;
/// other players' copies keep the values sent to them.
/// </summary>
public class PlayerHealth : MonoBehaviour
{

    /// <summary>
    /// Awake and CheckDeath both refill Health to this value, and regrowth stops once Health
    /// reaches it. With the value 2, a fresh life is drawn with BlueBloonMat.
    /// </summary>
    public static int PlayerMaxHealth = 2;
    /// <summary>
    /// Awake sets this to 1, so the initializer never takes effect. The loss check only fires below
    /// zero: the first death leaves 0 and play goes on, and the second death leaves -1, which ends
    /// the game on the next owner frame.
    /// </summary>
    public static int PlayerLives = 5;
    /// <summary>
    /// Each point is one colour tier in SetHealthAppearance. PlayerMove also reads it to let one
    /// tier ignore ice.
    /// </summary>
    public static int Health;
    /// <summary>
    /// Acid ticks take this down first, one per tick. Any positive value shows a fortification
    /// shell that matches the current model.
    /// </summary>
    public static int FortificationHealth = 0;
    public static bool isFortificationActive = false;
    public GameObject MOABFortification;
    public GameObject BFBFortification;
    public GameObject ZOMGFortification;
    public GameObject HeartBloonFortification;
    public GameObject NormalBloonFortification;
    /// <summary>
    /// Counts down by frame time. While it is positive, a tick of damage lands each time more than
    /// playerCorrosiveDamageInterval has passed. A death sets it to zero.
    /// </summary>
    public static float playerCorrosiveTimeRemaining = 0f;
    private float playerCorrosiveDamageInterval = 0.5f;
    /// <summary>
    /// Starts at 0, so the first acid tick usually lands on the first frame of exposure.
    /// </summary>
    private float lastCorrosiveDamageTime;
    /// <summary>
    /// On the owner this is recomputed each frame from PlayerMove. On another player's copy only
    /// BroadcastGlueChange sets it.
    /// </summary>
    private bool isPlayerGlued = false;
    /// <summary>
    /// Set on the first frame Health is below the maximum and cleared after each point regrown, so
    /// the timer restarts on the next frame.
    /// </summary>
    public static bool regrowTimerStarted = false;
    /// <summary>
    /// With 0, a new life starts as a plain bloon. Any positive value makes SetHealthAppearance
    /// show a MOAB, BFB or ZOMG instead.
    /// </summary>
    public static int MOABMaxHealth = 0;
    public static int MOABHealth = 0;
    /// <summary>
    /// Health is already PlayerMaxHealth after Awake, so the owner's first multiplayer frame
    /// differs from -1 and sends a full initial state.
    /// </summary>
    private int HealthLastFrame = -1;
    private int MOABHealthLastFrame = -1;
    private float regrowRateLastFrame = -1f;
    private int fortificationHealthLastFrame = -1;
    public bool isPlayerGluedLastFrame = false;
    /// <summary>
    /// A remote copy keeps the values its owner last sent here, apart from the statics, which
    /// belong to this client's own player.
    /// </summary>
    private int sentHealth;
    private int sentMOABHealth;
    private float sentRegrowRate;
    private int sentFortificationHealth;
    /// <summary>
    /// Points regrown per second, before any regen boost. For example, 0.5 regrows one point every
    /// 2 seconds. Zero turns regrowth off, while any positive value shows the heart bloon and the
    /// heart glue overlay.
    /// </summary>
    public static float RegrowRatePerSec = 0f;
    /// <summary>
    /// Awake fills this and the other overlay by scene name, replacing any value set in the
    /// Inspector. GameObject.Find only sees active objects, so both overlays must be active when
    /// the scene loads.
    /// </summary>
    public GameObject HeartGlueOverlay;
    public GameObject GlueOverlay;
    public GameObject bloon;
    public GameObject heartBloon;
    public GameObject balloonPop;
    public GameObject moab;
    public GameObject bfb;
    public GameObject zomg;
    /// <summary>
    /// MOAB materials from most damaged (Dmg4) to undamaged. The BFB and ZOMG sets below follow the
    /// same order.
    /// </summary>
    public Material moabDmg1mat;
    public Material moabDmg2mat;
    public Material moabDmg3mat;
    public Material moabDmg4mat;
    public Material moabmat;
    public Material bfbDmg1mat;
    public Material bfbDmg2mat;
    public Material bfbDmg3mat;
    public Material bfbDmg4mat;
    public Material bfbmat;
    public Material zomgDmg1mat;
    public Material zomgDmg2mat;
    public Material zomgDmg3mat;
    public Material zomgDmg4mat;
    public Material zomgmat;
    /// <summary>
    /// Colour per health tier. The ceramic materials cover health 9 and above, with Broken3 the
    /// most cracked.
    /// </summary>
    public Material RedBloonMat;
    public Material BlueBloonMat;
    public Material GreenBloonMat;
    public Material YellowBloonMat;
    public Material PinkBloonMat;
    public Material BlackBloonMat;
    public Material WhiteBloonMat;
    public Material ZebraBloonMat;
    public Material RainbowBloonMat;
    public Material CeramicBloonMat;
    public Material CeramicBroken1Mat;
    public Material CeramicBroken2Mat;
    public Material CeramicBroken3Mat;

    /// <summary>
    /// Time of the last regrown point, or of the moment health first fell below the maximum.
    /// </summary>
    public float lastRegrown;
    /// <summary>
    /// This field is never read. Health syncs through RPCs, not player properties.
    /// </summary>
    ExitGames.Client.Photon.Hashtable playerHealthProperties = new ExitGames.Client.Photon.Hashtable();

    /// <summary>
    /// Puts the shared statics into a fresh-life state: one life, no regrowth, full health and
    /// MOABHealth equal to MOABMaxHealth.
    /// </summary>
    void Awake()
    {
        GlueOverlay = GameObject.Find("glueBloonOverlay");
        HeartGlueOverlay = GameObject.Find("glueHeartBloonOverlay");
        PlayerLives = 1;
        RegrowRatePerSec = 0;
        Health = PlayerMaxHealth;
        balloonPop = GameObject.Find("BalloonPop");
        MOABHealth = MOABMaxHealth;
    }

    void Update()
    {
        // The exact string "Singleplayer" skips the ownership check. Any other mode only simulates
        // on the client that owns this PhotonView.
        if (SingleOrMultiSelect.SingleOrMulti == "Singleplayer" || GetComponent<PhotonView>().IsMine)
        {
            CheckIsPlayerGlued();
            // Runs before this frame's damage and death check, so a life lost now ends the game on
            // the next frame.
            if(PlayerLives < 0)
            {
                RoundController.reasonForEnd = "loss";
                RoundController.GameFinished = true;
            }
            // Handle corrosive damage over time
            if (playerCorrosiveTimeRemaining > 0)
            {
                playerCorrosiveTimeRemaining -= Time.deltaTime;

                // The interval is measured from the last tick, not from when the acid began. For
                // example, 2 seconds of acid at 0.5 seconds per tick lands about four ticks, the
                // first one at once.
                if (Time.time - lastCorrosiveDamageTime > playerCorrosiveDamageInterval)
                {
                    lastCorrosiveDamageTime = Time.time;
                    // Fortification soaks the whole tick, so Health is untouched and no pop plays
                    // while any fortification is left.
                    if(FortificationHealth > 0)
                    {
                        FortificationHealth--;
                    }
                    else
                    {
                        Health -= 1;
                        // Looks both objects up by name on every tick, and plays the pop even when
                        // only fortification would be hit next.
                        GameObject.Find("BalloonPop").GetComponent<ParticleSystem>().Play();
                        GameObject.Find("Pop Sound").GetComponent<AudioSource>().Play();
                    }
                }
            }


            //Regrow
            if (RegrowRatePerSec > 0)
            {
                float regrowRate = RegrowRatePerSec;
                // The boost only changes the rate used this frame; the static rate, which is the
                // one broadcast, is left as it is. For example, rate 0.5 with multiplier 2 gives
                // one point per second.
                if (GetComponent<BloonAbilityController>().isRegenBoostActive)
                {
                    regrowRate = RegrowRatePerSec * BloonAbilityController.regenBoostMultiplier;
                }
                // Health at or above the maximum never regrows, so a higher value set elsewhere
                // stays as it is.
                if (Health < PlayerMaxHealth)
                {
                    if(!regrowTimerStarted)
                    {
                        lastRegrown = Time.time;
                        regrowTimerStarted = true;
                    }
                    // For example, rate 0.25 needs more than 4 seconds. Because the timer flag
                    // clears after each gain, the next interval counts from the following frame.
                    if (Time.time - lastRegrown > (1 / regrowRate))
                    {
                        Health += 1;
                        lastRegrown = Time.time;
                        regrowTimerStarted = false;
                    }
                }
            }

            // Runs after damage and regrowth and before the change check, so a death's refilled
            // values are what gets sent this frame.
            CheckDeath();
            // Sends one RPC per frame in which any synced value changed. The baselines are
            // recorded right after this comparison.
            if(HealthLastFrame != Health || MOABHealthLastFrame != MOABHealth || regrowRateLastFrame != RegrowRatePerSec || fortificationHealthLastFrame != FortificationHealth)
            {
                // In singleplayer nothing is sent, but the baselines are still recorded below.
                if (SingleOrMultiSelect.SingleOrMulti == "Multiplayer")
                {
                    // Others only, so the owner never runs its own handler and never plays a pop
                    // for its own damage through it.
                    GetComponent<PhotonView>().RPC("BroadcastHealthChange", RpcTarget.Others, Health, MOABHealth, RegrowRatePerSec, FortificationHealth);
                }
            }
            // Glue is sent apart from health, so a glue change alone costs one small RPC.
            if(isPlayerGluedLastFrame != isPlayerGlued)
            {
                if (SingleOrMultiSelect.SingleOrMulti == "Multiplayer")
                {
                    GetComponent<PhotonView>().RPC("BroadcastGlueChange", RpcTarget.Others, isPlayerGlued);
                }
            }
            RecordLastFrame();
        }
        // Runs on every client, owner or not, so remote copies update their look from the values
        // their owner sent.
        SetHealthAppearance();

    }

    /// <summary>
    /// Baselines are taken right after the comparison, so that changes made by other scripts later
    /// in the frame are also caught on the next comparison.
    /// </summary>
    void RecordLastFrame()
    {
        HealthLastFrame = Health;
        MOABHealthLastFrame = MOABHealth;
        regrowRateLastFrame = RegrowRatePerSec;
        fortificationHealthLastFrame = FortificationHealth;
        isPlayerGluedLastFrame = isPlayerGlued;
    }

    /// <summary>
    /// Runs on other clients' copies of this player and only stores values for SetHealthAppearance.
    /// A pop plays only when the new health is lower than the last one received; sentHealth starts
    /// at 0, so a first message carrying positive health plays none.
    /// </summary>
    [PunRPC]
     void BroadcastHealthChange(int newHealth, int newMOABHealth, float newRegrowRate, int fortifiedHealth)
    {
        if (newHealth < sentHealth)
        {
            balloonPop.GetComponent<ParticleSystem>().Play();
        }
        sentHealth = newHealth;
        sentMOABHealth = newMOABHealth;
        sentRegrowRate = newRegrowRate;
        sentFortificationHealth = fortifiedHealth;
    }
    /// <summary>
    /// The receiving copy is not the owner, so its Update never calls CheckIsPlayerGlued, and this
    /// value holds until the next message.
    /// </summary>
    [PunRPC]
    void BroadcastGlueChange(bool newIsPlayerGlued)
    {
        isPlayerGlued = newIsPlayerGlued;
    }
    /// <summary>
    /// Received by the other clients when a player dies. Each of them gains 50 dollars per round,
    /// for example 150 in round 3, while the dying player's own client gains 200 per round in
    /// CheckDeath. Each also restarts the round's bloon timer.
    /// </summary>
    [PunRPC]
     void BroadcastDeath(int livesLeft)
    {
        UpgradeShop.dollars += MultiplayerRoundController.MultiplayerRoundCounter * 50;
        MultiplayerRoundController.bloonTimeRemaining = MultiplayerRoundController.bloonTimePerRound;
        // This writes the static PlayerLives, which belongs to this client's own player, from the
        // dying player's count.
        PlayerLives = livesLeft;
    }

    /// <summary>
    /// Runs every frame on every copy and sets every renderer, overlay and fortification, so its
    /// last writes win over earlier ones in the same frame.
    /// </summary>
    void SetHealthAppearance()
    {
        // These locals hide the statics of the same names, so a remote copy shows what its owner
        // sent.
        int Health = IsRemoteCopy() ? sentHealth : PlayerHealth.Health;
        int MOABHealth = IsRemoteCopy() ? sentMOABHealth : PlayerHealth.MOABHealth;
        float RegrowRatePerSec = IsRemoteCopy() ? sentRegrowRate : PlayerHealth.RegrowRatePerSec;
        int FortificationHealth = IsRemoteCopy() ? sentFortificationHealth : PlayerHealth.FortificationHealth;
        ApplyGlueOverlay();
        // Health 1 to 8 each have their own colour. The pop particle uses the colour one tier
        // higher, which is the layer just lost: for example, health 2 draws blue and pops green.
        switch (Health)
        {
            case 1:
                bloon.GetComponent<MeshRenderer>().material = RedBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = RedBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = BlueBloonMat;
                break;
            case 2:
                bloon.GetComponent<MeshRenderer>().material = BlueBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = BlueBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = GreenBloonMat;
                break;
            case 3:
                bloon.GetComponent<MeshRenderer>().material = GreenBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = GreenBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = YellowBloonMat;
                break;
            case 4:
                bloon.GetComponent<MeshRenderer>().material = YellowBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = YellowBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = PinkBloonMat;
                break;
            case 5:
                bloon.GetComponent<MeshRenderer>().material = PinkBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = PinkBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = BlackBloonMat;
                break;
            case 6:
                bloon.GetComponent<MeshRenderer>().material = BlackBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = BlackBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = ZebraBloonMat;
                break;
            case 7:
                bloon.GetComponent<MeshRenderer>().material = ZebraBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = ZebraBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = RainbowBloonMat;
                break;
            case 8:
                bloon.GetComponent<MeshRenderer>().material = RainbowBloonMat;
                heartBloon.GetComponent<MeshRenderer>().material = RainbowBloonMat;
                balloonPop.GetComponent<ParticleSystemRenderer>().material = CeramicBroken3Mat;
                break;
            default:
                // Above 8, health falls into ceramic bands of five points each. For example, 16
                // falls in 14 to 18 and uses CeramicBroken2Mat, and 24 or more is undamaged
                // ceramic.
                if (Health < 1)
                {
                    bloon.GetComponent<MeshRenderer>().material = RedBloonMat;
                    heartBloon.GetComponent<MeshRenderer>().material = RedBloonMat;
                    balloonPop.GetComponent<ParticleSystemRenderer>().material = RedBloonMat;
                }
                else if(Health >= 9 && Health <= 13)
                {
                    bloon.GetComponent<MeshRenderer>().material = CeramicBroken3Mat;
                    heartBloon.GetComponent<MeshRenderer>().material = CeramicBroken3Mat;
                    balloonPop.GetComponent<ParticleSystemRenderer>().material = CeramicBroken3Mat;
                }
                else if (Health >= 14 && Health <= 18)
                {
                    bloon.GetComponent<MeshRenderer>().material = CeramicBroken2Mat;
                    heartBloon.GetComponent<MeshRenderer>().material = CeramicBroken2Mat;
                    balloonPop.GetComponent<ParticleSystemRenderer>().material = CeramicBroken2Mat;
                }
                else if (Health >= 19 && Health <= 23)
                {
                    bloon.GetComponent<MeshRenderer>().material = CeramicBroken1Mat;
                    heartBloon.GetComponent<MeshRenderer>().material = CeramicBroken1Mat;
                    balloonPop.GetComponent<ParticleSystemRenderer>().material = CeramicBroken1Mat;
                }
                else if (Health >= 24)
                {
                    bloon.GetComponent<MeshRenderer>().material = CeramicBloonMat;
                    heartBloon.GetComponent<MeshRenderer>().material = CeramicBloonMat;
                    balloonPop.GetComponent<ParticleSystemRenderer>().material = CeramicBloonMat;
                }
                break;
        }
        // The switch has only a default case, so it works as a chain of ranges. MOAB runs from 1
        // to 100, BFB from 101 to 225 and ZOMG from 226 up, each split into damage bands; for
        // example, 150 shows the BFB with bfbDmg3mat.
        switch (MOABHealth)
        {
            default:
                // The renderer and collider states set here and in the bands below are all
                // overwritten by the block that follows the switch.
                if(MOABHealth < 1)
                {
                    zomg.SetActive(false);
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    heartBloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 1 && MOABHealth <= 19)
                {
                    zomg.SetActive(false);
                    moab.SetActive(true);
                    bfb.SetActive(false);
                    moab.GetComponent<MeshRenderer>().material = moabDmg4mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 20 && MOABHealth <= 39)
                {
                    zomg.SetActive(false);
                    moab.SetActive(true);
                    bfb.SetActive(false);
                    moab.GetComponent<MeshRenderer>().material = moabDmg3mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 40 && MOABHealth <= 59)
                {
                    zomg.SetActive(false);
                    moab.SetActive(true);
                    bfb.SetActive(false);
                    moab.GetComponent<MeshRenderer>().material = moabDmg2mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 60 && MOABHealth <= 79)
                {
                    zomg.SetActive(false);
                    moab.SetActive(true);
                    bfb.SetActive(false);
                    moab.GetComponent<MeshRenderer>().material = moabDmg1mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 80 && MOABHealth <= 100)
                {
                    zomg.SetActive(false);
                    moab.SetActive(true);
                    bfb.SetActive(false);
                    moab.GetComponent<MeshRenderer>().material = moabmat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 101 && MOABHealth <= 125)
                {
                    zomg.SetActive(false);
                    moab.SetActive(false);
                    bfb.SetActive(true);
                    bfb.GetComponent<MeshRenderer>().material = bfbDmg4mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 126 && MOABHealth <= 150)
                {
                    zomg.SetActive(false);
                    moab.SetActive(false);
                    bfb.SetActive(true);
                    bfb.GetComponent<MeshRenderer>().material = bfbDmg3mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 151 && MOABHealth <= 175)
                {
                    zomg.SetActive(false);
                    moab.SetActive(false);
                    bfb.SetActive(true);
                    bfb.GetComponent<MeshRenderer>().material = bfbDmg2mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 176 && MOABHealth <= 200)
                {
                    zomg.SetActive(false);
                    moab.SetActive(false);
                    bfb.SetActive(true);
                    bfb.GetComponent<MeshRenderer>().material = bfbDmg1mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 201 && MOABHealth <= 225)
                {
                    zomg.SetActive(false);
                    moab.SetActive(false);
                    bfb.SetActive(true);
                    bfb.GetComponent<MeshRenderer>().material = bfbmat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 226 && MOABHealth <= 275)
                {
                    zomg.SetActive(true);
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    zomg.GetComponent<MeshRenderer>().material = zomgDmg4mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 276 && MOABHealth <= 325)
                {
                    zomg.SetActive(true);
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    zomg.GetComponent<MeshRenderer>().material = zomgDmg3mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 326 && MOABHealth <= 375)
                {
                    zomg.SetActive(true);
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    zomg.GetComponent<MeshRenderer>().material = zomgDmg2mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 376 && MOABHealth <= 425)
                {
                    zomg.SetActive(true);
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    zomg.GetComponent<MeshRenderer>().material = zomgDmg1mat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth >= 426 && MOABHealth <= 475)
                {
                    zomg.SetActive(true);
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    zomg.GetComponent<MeshRenderer>().material = zomgmat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (MOABHealth > 475)
                {
                    moab.SetActive(false);
                    bfb.SetActive(false);
                    zomg.SetActive(true);
                    zomg.GetComponent<MeshRenderer>().material = zomgmat;
                    bloon.GetComponent<MeshRenderer>().enabled = false;
                    bloon.GetComponent<CapsuleCollider>().enabled = false;
                }
                break;
        }
        // Sets final visibility: any MOAB-class health hides both bloon meshes and turns off the
        // capsule collider. Without it, the collider comes back on and the regrow rate picks the
        // heart mesh or the plain mesh.
        if(MOABHealth > 0)
        {
            bloon.GetComponent<MeshRenderer>().enabled = false;
            heartBloon.GetComponent<MeshRenderer>().enabled = false;
            bloon.GetComponent<CapsuleCollider>().enabled = false;
        }
        else
        {
            bloon.GetComponent<MeshRenderer>().enabled = true;
            heartBloon.GetComponent<MeshRenderer>().enabled = true;
            bloon.GetComponent<CapsuleCollider>().enabled = true;
            if(RegrowRatePerSec > 0)
            {
                bloon.GetComponent<MeshRenderer>().enabled = false;
                heartBloon.GetComponent<MeshRenderer>().enabled = true;
            }
            else
            {
                bloon.GetComponent<MeshRenderer>().enabled = true;
                heartBloon.GetComponent<MeshRenderer>().enabled = false;
            }

        }

        // Exactly one shell is shown while fortification lasts, and the limits 100 and 225 match
        // the model bands above. For example, MOABHealth 180 with fortification shows the BFB
        // shell.
        if(FortificationHealth <= 0)
        {
            NormalBloonFortification.SetActive(false);
            BFBFortification.SetActive(false);
            MOABFortification.SetActive(false);
            ZOMGFortification.SetActive(false);
            HeartBloonFortification.SetActive(false);
        }
        else
        {
            // Before this point, the earlier blocks in this method have already chosen which model
            // is visible, and the shell follows the same choice.
            if(MOABHealth > 0)
            {
                if(MOABHealth > 100)
                {
                    if(MOABHealth > 225)
                    {
                        ZOMGFortification.SetActive(true);
                        BFBFortification.SetActive(false);
                        MOABFortification.SetActive(false);
                        HeartBloonFortification.SetActive(false);
                        NormalBloonFortification.SetActive(false);
                    }
                    else
                    {
                        ZOMGFortification.SetActive(false);
                        BFBFortification.SetActive(true);
                        MOABFortification.SetActive(false);
                        HeartBloonFortification.SetActive(false);
                        NormalBloonFortification.SetActive(false);
                    }
                }
                else
                {
                    MOABFortification.SetActive(true);
                    ZOMGFortification.SetActive(false);
                    BFBFortification.SetActive(false);
                    HeartBloonFortification.SetActive(false);
                    NormalBloonFortification.SetActive(false);
                }
            }
            else
            {
                if(RegrowRatePerSec > 0)
                {
                    HeartBloonFortification.SetActive(true);
                    ZOMGFortification.SetActive(false);
                    BFBFortification.SetActive(false);
                    MOABFortification.SetActive(false);
                    NormalBloonFortification.SetActive(false);
                }
                else
                {
                    NormalBloonFortification.SetActive(true);
                    ZOMGFortification.SetActive(false);
                    BFBFortification.SetActive(false);
                    MOABFortification.SetActive(false);
                    HeartBloonFortification.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// A death costs one life, lets each once-per-round ability be used again, moves the player and
    /// camera to StartPoint, clears acid and refills both health pools. Glue and fortification are
    /// left as they are.
    /// </summary>
    void CheckDeath()
    {
        if (Health < 1)
        {
            PlayerLives -= 1;
            BloonAbilityController.speedBoostUsedThisRound = false;
            BloonAbilityController.regenAmpUsedThisRound = false;
            BloonAbilityController.fortificationUsedThisRound = false;
            BloonAbilityController.empUsedThisRound = false;
            // An enabled CharacterController can overwrite a direct position change, so it is off
            // while the position is set.
            GetComponent<CharacterController>().enabled = false;
            GetComponent<CharacterController>().transform.position = GameObject.Find("StartPoint").transform.position;
            GetComponent<CharacterController>().enabled = true;
            GameObject.Find("3rdPersonCm").transform.position = GameObject.Find("StartPoint").transform.position;
            // Without this, leftover acid would keep ticking on the new life.
            playerCorrosiveTimeRemaining = 0f;
            Health = PlayerMaxHealth;
            MOABHealth = MOABMaxHealth;
            if (SingleOrMultiSelect.SingleOrMulti == "Multiplayer")
            {
                // For example, a death in round 2 gives this client 400 dollars and each other
                // client 100 through BroadcastDeath.
                UpgradeShop.dollars += MultiplayerRoundController.MultiplayerRoundCounter * 200;
                MultiplayerRoundController.bloonTimeRemaining = MultiplayerRoundController.bloonTimePerRound;
                // Sends the lives count after the decrement above.
                GetComponent<PhotonView>().RPC("BroadcastDeath", RpcTarget.Others, PlayerLives);
            }
        }
    }

    /// <summary>
    /// Any timed slow counts as glue, even when it came from somewhere else. An ice slow without a
    /// timer leaves the player unglued.
    /// </summary>
    void CheckIsPlayerGlued()
    {
        if(PlayerMove.slowingReason == "glue" || PlayerMove.playerSlowedTimeRemaining > 0f)
        {
            isPlayerGlued = true;
        }
        else
        {
            isPlayerGlued = false;
        }
    }
    /// <summary>
    /// With glue on, the heart overlay is chosen when the player regrows, using the sent rate on
    /// another player's copy.
    /// </summary>
    void ApplyGlueOverlay()
    {
        if(isPlayerGlued)
        {
            if((IsRemoteCopy() ? sentRegrowRate : RegrowRatePerSec) > 0)
            {
                HeartGlueOverlay.SetActive(true);
            }
            else
            {
                GlueOverlay.SetActive(true);
            }
        }
        else
        {
            GlueOverlay.SetActive(false);
            HeartGlueOverlay.SetActive(false);
            isPlayerGlued = false;
        }
    }

    /// <summary>
    /// True for another player's copy on this client, which shows that player's sent values.
    /// </summary>
    bool IsRemoteCopy()
    {
        // Any mode other than the exact string "Singleplayer", including "Multiplayer", checks
        // PhotonView ownership.
        return SingleOrMultiSelect.SingleOrMulti != "Singleplayer" && !GetComponent<PhotonView>().IsMine;
    }
}
