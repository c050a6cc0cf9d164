/*
 * Drives the racing player's rigidbody each physics step. A target speed built from hits, lane
 * changes, turbo and combos feeds velocity-change forces. Lane moves, ramp lifts, parabolic jumps
 * and model rotation run as per-step state machines chosen by the lift, jump and rotate flags.
 * EventManager handlers start and stop running, pause and resume, and route tutorial steps, ramps
 * and shots into this state. Collisions and a forward raycast become hit reactions and slipstream
 * combos. StartRunningHandler resets all of this state for each race.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Player : Character
{
    /// <summary>
    /// Cached world axes; fw is world forward, not the object's facing, so raycasts and hit
    /// impulses always use the track's +Z.
    /// </summary>
    private Vector3 fw = Vector3.forward;
    private Vector3 up = Vector3.up;
    private Vector3 right = Vector3.right;
    private Vector3 zero = Vector3.zero;

    /// <summary>
    /// Forward acceleration used while turbo is on and not yet ending; see updateAcceleration.
    /// </summary>
    protected float accelTurbo = 100; 
    
    //Ignore slipstream
    private bool ignoreSlipStream;

    //Pause
    private bool smoothingPause;

    //Rotation
    private bool rotate;
    private Quaternion rotationTarget;
    /// <summary>
    /// Slerp speed for updateRotationToTarget, set by rotateToTarget together with rotationTarget.
    /// </summary>
    private float rotationSpeed = 1f;

    //Ramps
    private float liftHeight = 2;
    /// <summary>
    /// Ramp lift profile: the body rises height over a run of length (see startLift), and the model
    /// pitches at the rot rate.
    /// </summary>
    private float liftLength = 6;
    private float liftRot = 3.75f;

    /// <summary>
    /// Smaller profile for the follow-up bounce that animals make on landing.
    /// </summary>
    private float bounceHeight = 0.1f;
    private float bounceLength = 0.5f;
    private float bounceRot = 2f;
    private float bounceSpeed = 7f;

    /// <summary>
    /// jumpRot plus tParab is the model's pitch rate during a jump: it starts near -0.2, so the
    /// nose dips first, and turns positive once tParab passes 1.
    /// </summary>
    private float jumpRot = -1f;
    private float jumpSpeed = 5f;

    private bool lift;
    private float angleRot;
    private float length;
    private float height;
    private float liftSpeedY;
    private bool bounce;
    private bool jump;

    /// <summary>
    /// Per-step displacement along the jump curve in local axes, and the curve's time parameter.
    /// </summary>
    private Vector3 parabDir;
    private float tParab;
    private float v0z;
    /// <summary>
    /// Launch speed of the vertical term; at 36° and g 9.8 it is about 17.6t - 4.9t², which turns
    /// negative after t ≈ 3.6, and from there the body moves down.
    /// </summary>
    private float v0y = 30f;
    private float jumpParabAngle = 36f * Mathf.Deg2Rad;
    private float bounceParabAngle = 20f * Mathf.Deg2Rad;
    private float g = 9.8f;
    
    //Hit
    private bool hitOn;
    /// <summary>
    /// hitTime starts the slowdown window that updateHit ends; hitRampTime blocks lane input for
    /// 0.1 s after a ramp is struck.
    /// </summary>
    private float hitTime;
    private float hitRampTime;

    //Slip stream
    private Collider lastHitCollider;
    /// <summary>
    /// The slipstream collider last counted and when, so one opponent earns a combo only once until
    /// the ray has found nothing for over 2 s.
    /// </summary>
    private float lastHitTime;

    //Layers
    private int opponentLayer;
    /// <summary>
    /// Resolved once in Awake and used both for collision tests and as raycast bit masks.
    /// </summary>
    private int rampLayer;


    /// <summary>
    /// Layers are looked up by name, so the project's layer names must match these strings for hits
    /// and slipstream to be detected.
    /// </summary>
    private void Awake()
    {
        opponentLayer = LayerMask.NameToLayer("Opponent");
        rampLayer = LayerMask.NameToLayer("Ramp");
        
        rb = GetComponent<Rigidbody>();
        myCollider = GetComponent<BoxCollider>();
        modelRoot = transform.Find("Model");
        shadow = getShadow();
    }
    /// <summary>
    /// The init calls reset every per-race field; running is set only after them.
    /// </summary>
    public override void StartRunningHandler(object sender, System.EventArgs e)
    {
        initHit();
        initSlipStream();
        initSpeed();
        initPos();
        initJumpRamp();

        rotate = false;
        smoothingPause = false;
        running = true;
    }
    /// <summary>
    /// Zeroes velocity at once; a race timeout only clears running and lets updateKinematics brake
    /// with the dead grip.
    /// </summary>
    public override void EndRunningHandler(object sender, System.EventArgs e)
    {
        rb.velocity = zero;
        running = false;
    }
    public void RaceTimeOutHandler(object sender, System.EventArgs e)
    {
        running = false;
    }

    public void AbortRaceTimeOutHandler(object sender, System.EventArgs e)
    {
        continueRunning();
    }

    public void SaveMeHandler(object sender, System.EventArgs e)
    {
        continueRunning();
    }

    public void StartTutorialHandler(object sender, System.EventArgs e)
    {
        ignoreSlipStream = true;
    }
    public void EndTutorialHandler(object sender, System.EventArgs e)
    {
        ignoreSlipStream = false;
    }
    /// <summary>
    /// On the SlipStream2 and Turbo steps it grants one combo outright, then probes 20 units ahead.
    /// It does not record the collider, so the regular per-frame check can still count the same
    /// opponent.
    /// </summary>
    public void StartTutorialStepHandler(object sender, StartTutorialStepEventArgs e)
    {
        if (e.Step == Tutorial.TutorialStep.SlipStream2 || e.Step == Tutorial.TutorialStep.Turbo)
        {
            EventManager.OnAddCombo(1);

            //update slipstream
            RaycastHit hit;
            Vector3 origin = transform.position + fw * 3f + up * 0.5f;
            LayerMask layer = 1 << opponentLayer;
            if (Physics.Raycast(origin, fw, out hit, 20, layer))
            {
                if (hit.collider != null && lastHitCollider != hit.collider)
                {
                    EventManager.OnGetItemSlipSteam(hit.transform.GetInstanceID());
                }
            }
        }
    }
    /// <summary>
    /// Resets the lane target to closestLane() instead of the lane chosen before the stop.
    /// </summary>
    private void continueRunning()
    {
        running = true;
        newLane = closestLane();
    }

    #region Pause
    /// <summary>
    /// A smooth pause brakes the body over several frames before freezing it; a hard pause freezes
    /// it at once.
    /// </summary>
    public void PauseHandler(object sender, PauseEventArgs e)
    {
        if (e.SmoothPause)
        {
            StartCoroutine("smoothPause");
        }
        else
        {
            pause();
        }
    }
    /// <summary>
    /// Velocities are saved before isKinematic is set so ResumeHandler can restore the motion.
    /// </summary>
    private void pause()
    {
        pauseVelocity = rb.velocity;
        pauseAngularVelocity = rb.angularVelocity;
        rb.isKinematic = true;
    }
    /// <summary>
    /// Runs while updateKinematics applies the pause grip. The loop ends when speed is at most 0.1,
    /// running stops, or ResumeHandler clears smoothingPause; only a slowdown that was not
    /// cancelled freezes the body. The saved velocity is the one before braking, so resuming
    /// restores the full speed.
    /// </summary>
    private IEnumerator smoothPause()
    {
        pauseVelocity = rb.velocity;
        pauseAngularVelocity = rb.angularVelocity;
        smoothingPause = true;

        while (smoothingPause && running && rb.velocity.magnitude > 0.1f)
        {
            yield return 0;
        }

        if (smoothingPause)
        {
            smoothingPause = false;
            rb.isKinematic = true;
        }
    }
    public void ResumeHandler(object sender, System.EventArgs e)
    {
        // Stopping by name works because the coroutine was started by name.
        StopCoroutine("smoothPause");
        smoothingPause = false;

        rb.isKinematic = false;
        rb.velocity = pauseVelocity;
        rb.angularVelocity = pauseAngularVelocity;
    }
    #endregion

  
    #region Position
    /// <summary>
    /// Current and target lane both start at Middle, so no lane change is pending when the race
    /// starts.
    /// </summary>
    protected void initPos()
    {
        newLane = currentLane = Lane.Middle;
    }
    #endregion

    /// <summary>
    /// Slipstream and hit timers run only while running; the physics runs in FixedUpdate.
    /// </summary>
    private void LateUpdate()
    {
        if (GameplayData.Playing && !GameplayData.Pause && running)
        {
            updateSlipStream();
            updateHit();
        }
    }

    /// <summary>
    /// Lift, jump and rotation move the transform first. Speed and forces follow and run even when
    /// not running, so the braking branch of updateKinematics can stop the body.
    /// </summary>
    private void FixedUpdate()
    {
        if (GameplayData.Playing && !GameplayData.Pause)
        {
            if (lift)
            {
                updateLift();
            }
            if (jump)
            {
                updateJump();
            }
            if (rotate)
            {
                updateRotationToTarget();
            }

            updateTargetSpeed();
            updateAcceleration();
            updateKinematics();
        }
    }

    #region Input
    /// <summary>
    /// Input is ignored while stopped or rising on a ramp. Outside the tutorial it is also ignored
    /// for 0.1 s after a ramp hit, so hitRamp's forced lane is not overridden at once.
    /// </summary>
    public void ChangeLaneHandler(object sender, PlayerChangeLaneEventArgs e)
    {
        if (running == false || lift == true)
        {
            return;
        }
        if (GameplayData.RaceTime > hitRampTime + 0.1f || GameplayData.TutorialActive)
        {
            changeLane(e.NewLane);
        }
    }
    #endregion

    protected override void initSpeed()
    {
        accelFw = GameplayData.AccelPlayerFw;
        accelBw = GameplayData.AccelPlayerBw;

        accelChangeLaneX = 380;
        accelChangeLaneEndX = 120;

        rotCoef = 0.01f;

        targetSpeed = GameplayData.SpeedNormalPlayer;       
        // Each race starts at 15 units/s forward whatever targetSpeed is; updateForward then works
        // toward targetSpeed.
        rb.velocity = new Vector3(0, 0, 15);
    }
    /// <summary>
    /// The turbo acceleration drops back as soon as the turbo starts ending, while targetSpeed
    /// keeps its turbo bonus until IsTurboEnabled clears.
    /// </summary>
    private void updateAcceleration()
    {
        if (GameplayData.IsTurboEnabled && !GameplayData.IsTurboEnding)
        {
            accelFw = accelTurbo;
        }
        else
        {
            accelFw = GameplayData.AccelPlayerFw;
        }
    }

    /// <summary>
    /// Rebuilt every step from the base speed, with each bonus added as given, so HitSpeedDec
    /// carries its own sign. Example: base 30, two combos at 2 and turbo 10 give 44, then clamped
    /// to SpeedMaxPlayer + 10 while turbo is on. Outside Racing the target is 0.
    /// </summary>
    protected override void updateTargetSpeed()
    {
        if (GameplayData.GameplayState == Gameplay.State.Racing)
        {
            targetSpeed = GameplayData.SpeedNormalPlayer;

            //hit
            if (hitOn)
            {
                targetSpeed += GameplayData.HitSpeedDec;
            }
            //draft change lane
            if (IsChangingLane())
            {
                targetSpeed += draftSpeedInc;
            }
            //turbo    
            if (GameplayData.IsTurboEnabled)
            {
                targetSpeed += GameplayData.TurboSpeedInc;
            }
            //combos
            targetSpeed += GameplayData.ComboAmount * GameplayData.ComboSpeedInc;
          
            float targetSpeedMax = GameplayData.IsTurboEnabled ? GameplayData.SpeedMaxPlayer + GameplayData.TurboSpeedInc : GameplayData.SpeedMaxPlayer;
            if (targetSpeed > targetSpeedMax)
            {
                targetSpeed = targetSpeedMax;
            }
        }
        else
        {
            targetSpeed = 0;
        }
    }

    /// <summary>
    /// Every contribution is a velocity change scaled by fixedDeltaTime, so it acts as an
    /// acceleration.
    /// </summary>
    protected override void updateKinematics()
    {
        Vector3 force = zero;

        if (smoothingPause)
        {
            // Removes a share of the current x and z velocity each step, an exponential brake set
            // by the grip values.
            force.x -= rb.velocity.x * gripPauseX * Time.fixedDeltaTime;
            force.z -= rb.velocity.z * gripPauseZ * Time.fixedDeltaTime;
        }
        else if (running)
        {
            updateForward(ref force);
            updateLane(ref force);
        }
        else
        {
            force.x -= rb.velocity.x * gripDeadX * Time.fixedDeltaTime;
            force.z -= rb.velocity.z * gripDeadZ * Time.fixedDeltaTime;
        }

        rb.AddForce(force, ForceMode.VelocityChange);

        // Yaw follows sideways speed: vx 5 with rotCoef 0.01 gives the direction (0.05, 0, 1),
        // about 2.9°.
        Vector3 lookDir = new Vector3(rb.velocity.x * rotCoef, 0, 1);
        rb.MoveRotation(Quaternion.LookRotation(lookDir));
    }
    /// <summary>
    /// Between targetSpeed and targetSpeed + 1 force.z stays zero, a dead band between speeding up
    /// and slowing down. Speeding up during a lane change is scaled by accelChangeLaneFactorZ.
    /// </summary>
    protected override void updateForward(ref Vector3 force)
    {
        if (rb.velocity.z <= targetSpeed)
        {
            float accelFactor = IsChangingLane() ? accelChangeLaneFactorZ : 1;
            force.z = accelFw * accelFactor * Time.fixedDeltaTime;
        }
        else if (rb.velocity.z >= targetSpeed + 1)
        {
            force.z = accelBw * Time.fixedDeltaTime;
        }
    }

    #region Hit
    /// <summary>
    /// lastCollisionTime and lastCollisionObj are shared by body contacts and shots, so one
    /// debounce covers both.
    /// </summary>
    private void initHit()
    {
        lastCollisionTime = 0;
        lastCollisionObj = null;

        hitOn = false;
        hitTime = 0;
        hitRampTime = 0;
    }
    /// <summary>
    /// Turbo and immunity ignore contacts. A repeat contact with the same object within
    /// timeIgnoreCollisionRepeated is dropped; a different object always counts.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (GameplayData.IsTurboEnabled || GameplayData.IsImmuneEnabled)
        {
            return;
        }

        if (GameplayData.RaceTime - lastCollisionTime > timeIgnoreCollisionRepeated || col.gameObject != lastCollisionObj)
        {
            lastCollisionTime = GameplayData.RaceTime;
            lastCollisionObj = col.gameObject;

            if (col.gameObject.layer == opponentLayer || col.gameObject.layer == rampLayer)
            {
                // A normal with z below -0.5 marks a front hit, and normal x picks the side.
                // Near-zero x cannot tell the side, so the lane decides: left lane counts as left,
                // right as right, middle is a coin flip (the int Random.Range excludes 2).
                bool frontHit = col.contacts[0].normal.z < -0.5f;
                bool leftHit = col.contacts[0].normal.x > 0;
                if (col.contacts[0].normal.x >= -0.1f && col.contacts[0].normal.x <= 0.1f)
                {
                    if (currentLane == Lane.Left)
                    {
                        leftHit = true;
                    }
                    else if (currentLane == Lane.Right)
                    {
                        leftHit = false;
                    }
                    else
                    {
                        leftHit = Random.Range(0, 2) == 0;
                    }
                }
                hit(frontHit, leftHit, getContactPoint(col.contacts[0].normal), transform, 3000, 20000);
                // A ramp also snaps the lane target back to the current lane.
                if (col.gameObject.layer == rampLayer)
                {
                    hitRamp();
                }
            }
        }
    }
    /// <summary>
    /// Re-targets the lane the player is in, cancelling any lane change underway, and stamps the
    /// time ChangeLaneHandler checks.
    /// </summary>
    private void hitRamp()
    {
        forceChangeLane(CurrentLane);
        hitRampTime = GameplayData.RaceTime;
    }    
    /// <summary>
    /// Shots always count as front hits with leftHit false and, unlike body contacts, do not check
    /// immunity.
    /// </summary>
    public void ShotHitPlayerHandler(object sender, ShotHitPlayerEventArgs e)
    {
        if (GameplayData.IsTurboEnabled)
        {
            return;
        }

        if (GameplayData.RaceTime - lastCollisionTime > timeIgnoreCollisionRepeated || e.Shot != lastCollisionObj)
        {
            lastCollisionTime = GameplayData.RaceTime;
            lastCollisionObj = e.Shot;

            hit(true, false, e.Shot.transform.position, transform, 3000, 20000);
        }
    }
    /// <summary>
    /// Only front hits shove and slow the player. The impulse is 3000 along -x when leftHit, +x
    /// otherwise, plus 20000 backward, divided by mass as ForceMode.Impulse. A lane change toward
    /// the same side follows. Any hit in a jump drops the player to the ground through
    /// endJump(true).
    /// </summary>
    private void hit(bool frontHit, bool leftHit, Vector3 contactPoint, Transform myTransform, float magnitudeX, float magnitudeZ)
    {
        EventManager.OnPlayerHit(frontHit, leftHit, contactPoint, myTransform);
        if (frontHit == true)
        {
            EventManager.OnCameraShake();

            hitOn = true;
            hitTime = GameplayData.RaceTime;

            float forceDirX = leftHit ? -Mathf.Abs(magnitudeX) : Mathf.Abs(magnitudeX);
            float forceDirZ = -Mathf.Abs(magnitudeZ);
            rb.AddForce(forceDirX * right + forceDirZ * fw, ForceMode.Impulse);

            Lane laneAfterHit = onNextLane(currentLane, leftHit ? InputAction.Left : InputAction.Right);
            StartCoroutine(hitChangeLane(laneAfterHit));
        }
        if (jump == true)
        {
            endJump(true);
        }
    }
    /// <summary>
    /// Static Light waits one frame and changes nothing. Static Dark waits one frame and other
    /// modes 0.2 s before changing lane. No change is made if a lane change is already in progress.
    /// </summary>
    private IEnumerator hitChangeLane(Lane nextLane)
    {
        if (GameplayData.GameDirection == GameDirection.Static && GameplayData.GameStaticType == GameStaticType.Light)
        {
            yield return 0;
        }
        else if (GameplayData.GameDirection == GameDirection.Static && GameplayData.GameStaticType == GameStaticType.Dark)
        {
            yield return 0;

            if (nextLane != null && !IsChangingLane())
            {
                forceChangeLane(nextLane);
            }

        }
        else
        {
            yield return new WaitForSeconds(0.2f);

            if (nextLane != null && !IsChangingLane())
            {
                forceChangeLane(nextLane);
            }
        }
    }

    /// <summary>
    /// A new front hit overwrites hitTime, which restarts the HitDuration window.
    /// </summary>
    private void updateHit()
    {
        if (hitOn && GameplayData.RaceTime > hitTime + GameplayData.HitDuration)
        {
            hitOn = false;

            EventManager.OnPlayerHitEnded();
        }
    }   
    /// <summary>
    /// The side comes from the normal's dominant axis. Zero is returned only when the normal's x
    /// and z are both zero, such as a contact facing straight up.
    /// </summary>
    private Vector3 getContactPoint(Vector3 contactNormal)
    {
        if (Mathf.Abs(contactNormal.x) > Mathf.Abs(contactNormal.z))
        {
            if (contactNormal.x > 0)
            {
                return GetLeftPos();
            }
            else if (contactNormal.x < 0)
            {
                return GetRightPos();
            }
        }
        else
        {
            if (contactNormal.z > 0)
            {
                return GetBackPos();
            }
            else if (contactNormal.z < 0)
            {
                return GetFrontPos();
            }
        }
        return zero;
    }
    #endregion


    #region Slip stream
    /// <summary>
    /// During a tutorial, slipstream stays as the tutorial handlers set it; otherwise each race
    /// enables it again.
    /// </summary>
    private void initSlipStream()
    {
        lastHitCollider = null;
        lastHitTime = 0;

        if (!GameplayData.TutorialActive)
        {
            ignoreSlipStream = false;
        }
    }
    private void updateSlipStream()
    {
        if (slipStreamDetected())
        {
            EventManager.OnAddCombo(1);
        }
    }
    /// <summary>
    /// The ray starts 3 units ahead and 0.5 up, runs world-forward for DistSlipsteam, and sees only
    /// opponents. Example: opponent A found at t 10 gives a combo; while A stays in the ray nothing
    /// more is added; once the ray finds nothing after t 12, the record clears and A can count
    /// again.
    /// </summary>
    private bool slipStreamDetected()
    {
        if (ignoreSlipStream || hitOn)
        {
            return false;
        }
        RaycastHit hit;
        Vector3 origin = transform.position + fw * 3f + up * 0.5f;
        LayerMask layer = 1 << opponentLayer;
        if (Physics.Raycast(origin, fw, out hit, GameplayData.DistSlipsteam, layer))
        {
            if (hit.collider != null && lastHitCollider != hit.collider)
            {
                lastHitCollider = hit.collider;
                lastHitTime = GameplayData.RaceTime;

                EventManager.OnGetItemSlipSteam(hit.transform.GetInstanceID());
                return true;
            }
        }
        else if (GameplayData.RaceTime - lastHitTime > 2)
        {
            lastHitCollider = null;
        }

        return false;
    }
    #endregion

    #region Ramps
    private void initJumpRamp()
    {
        lift = false;
        jump = false;
    }
    /// <summary>
    /// Every ramp lifts; maximum combos and immunity are granted only in the Racing state.
    /// </summary>
    public void JumpRampHandler(object sender, System.EventArgs e)
    {
        startLift(false);

        if (GameplayData.GameplayState == Gameplay.State.Racing)
        {
            EventManager.OnAddCombo(GameplayData.MaxCombos);
            EventManager.OnEnableImmune();
        }
        EventManager.OnRampStart();
    }
    /// <summary>
    /// Zeroes sideways speed and picks a rise speed that gains height over the time needed to cover
    /// the slope distance at the current forward speed. Example: length 6 and height 2 give dist ≈
    /// 6.32; at 20 units/s, t ≈ 0.32 s and liftSpeedY ≈ 6.32.
    /// </summary>
    private void startLift(bool isBounce)
    {
        lift = true;
        jump = false;

        angleRot = 0;

        if (isBounce)
        {
            bounce = true;
            length = bounceLength;
            height = bounceHeight;
        }
        else
        {
            bounce = false;
            length = liftLength;
            height = liftHeight;
        }

        rb.velocity = new Vector3(0, rb.velocity.y, rb.velocity.z);
        float dist = Mathf.Sqrt(Mathf.Pow(length, 2) + Mathf.Pow(height, 2));
        float t = dist / rb.velocity.z;
        liftSpeedY = height / t;
    }
    /// <summary>
    /// Rises by translation, not force, until world y reaches height; endJump puts the ground at y
    /// 0.
    /// </summary>
    private void updateLift()
    {
        transform.Translate(0, liftSpeedY * Time.fixedDeltaTime, 0);

        updateRampRotation(bounce ? bounceRot : liftRot);

        if (transform.position.y >= height)
        {
            startJump();
        }
    }
    /// <summary>
    /// tParab starts at 0.8, where the vertical term is already positive. Hiding the shadow and the
    /// JumpStart event apply only to a real jump, not a bounce.
    /// </summary>
    private void startJump()
    {
        lift = false;
        jump = true;

        if (!bounce)
        {
            shadow.gameObject.SetActive(false);
            EventManager.OnJumpStart();
        }

        parabDir = zero;
        tParab = 0.8f;
    }
    private void updateJump()
    {
        parabJump(bounce ? bounceSpeed : jumpSpeed);

        updateRampRotation(jumpRot + tParab);

        if (transform.position.y <= 0)
        {
            endJump();
        }
    }
    /// <summary>
    /// The curve's value is used as a per-step displacement: scaled by fixedDeltaTime and turned
    /// from local to world axes before it is added. speedJump sets how fast tParab grows (5 for
    /// jumps, 7 for bounces).
    /// </summary>
    private void parabJump(float speedJump)
    {
        parabDir.z = v0z * Mathf.Cos(bounce ? bounceParabAngle : jumpParabAngle) * tParab;
        parabDir.y = v0y * Mathf.Sin(bounce ? bounceParabAngle : jumpParabAngle) * tParab - g * Mathf.Pow(tParab, 2) / 2;

        tParab += Time.fixedDeltaTime * speedJump;

        Vector3 pos = transform.position;
        pos += transform.TransformDirection(parabDir * Time.fixedDeltaTime);
        transform.position = pos;
    }
    /// <summary>
    /// A normal landing shows the shadow and fires fall, shake and ramp-end events; for animals it
    /// starts a bounce that repeats lift and jump. A bounce landing or a forced end turns the model
    /// back to forward instead, with ramp-end only on a forced non-bounce end. JumpEnd always
    /// fires.
    /// </summary>
    private void endJump(bool forceEnd = false)
    {
        jump = false;
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        if (!bounce && !forceEnd)
        {
            shadow.gameObject.SetActive(true);

            if (GameplayData.PlayersCategory == GameCategory.Animals)
            {
                startLift(true);
            }

            EventManager.OnPlayerFall();
            EventManager.OnCameraShake();
            EventManager.OnRampEnd();
        }
        else
        {
            if (forceEnd && !bounce)
            {
                shadow.gameObject.SetActive(true);
                EventManager.OnRampEnd();
            }
            rotateToTarget(20, Quaternion.LookRotation(fw));
        }
        EventManager.OnJumpEnd();
    }
    /// <summary>
    /// Pitches the model by a look direction (0, angleRot, 1): angleRot 1 is 45° up, -0.3 about 17°
    /// down. angleRot moves by factor per second, clamped to [0, 1] for bounces and [-0.3, 1] for
    /// jumps.
    /// </summary>
    private void updateRampRotation(float factor)
    {
        if (GameplayData.PlayersCategory == GameCategory.Animals)
        {
            Vector3 dirRot = new Vector3(0, angleRot, 1);
            modelRoot.transform.localRotation = Quaternion.LookRotation(dirRot);
            angleRot += Time.fixedDeltaTime * factor;
            angleRot = bounce ? Mathf.Clamp(angleRot, 0, 1) : Mathf.Clamp(angleRot, -0.3f, 1);
        }
    }
    private void rotateToTarget(float sp, Quaternion target)
    {
        if (GameplayData.PlayersCategory == GameCategory.Animals)
        {
            rotate = true;
            rotationSpeed = sp;
            rotationTarget = target;
        }
    }
    /// <summary>
    /// Each step moves by the fraction fixedDeltaTime × speed of the remaining turn (0.4 at speed
    /// 20 if the step is 0.02 s). Within 2° it snaps to the target and shows the shadow; for
    /// non-animals the flag is only cleared.
    /// </summary>
    private void updateRotationToTarget()
    {
        if (GameplayData.PlayersCategory == GameCategory.Animals)
        {
            modelRoot.transform.localRotation = Quaternion.Slerp(modelRoot.transform.localRotation, rotationTarget, Time.fixedDeltaTime * rotationSpeed);
            if (Quaternion.Angle(modelRoot.transform.localRotation, rotationTarget) < 2)
            {
                rotate = false;
                modelRoot.transform.localRotation = rotationTarget;
                shadow.gameObject.SetActive(true);
            }
        }
        else
        {
            rotate = false;
        }
    }
    #endregion
}
