/*
 * Drives a character from an on-screen joystick and runs timed repair and car-wash tasks that lock
 * movement while active. Awake caches animator parameter hashes, the main camera and the collider
 * height. Update turns joystick axes into h and v when no task mode is set, or else advances
 * fillBar while a tool button is held, and FixedUpdate feeds h and v into the animator and
 * rigidbody. goInRepairingMode picks a mode from MyGameConstants.currentTask and shows its button,
 * and each tool's ButtonDown/ButtonUp pair sets the is-flag that Update reads. When fillBar
 * reaches 1, the allowMoving coroutine clears the mode, restores cameras and controls, resets the
 * bar and reports completion to levelHandlerScript.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CnControls;

public class PlayerControl : MonoBehaviour 
{
	public	float	walkSpeed = 0.15f;
	public	float	runSpeed = 1.0f;
	public	float	sprintSpeed = 2.0f;
	public	float	flySpeed = 4.0f;
	public	float	turnSmoothing = 3.0f;
	public	float	aimTurnSmoothing = 15f;
	public	float	speedDampTime = 0.1f;
	public	float	jumpHeight = 5.0f;
	public	float	jumpCooldown = 1.0f;
	
	/// <summary>
	/// Seconds left before another jump impulse is allowed; JumpManagement counts it down while
	/// vertical velocity is below 10 and sets it to jumpCooldown after a jump.
	/// </summary>
	private		float	timeToNextJump;
	
	private		float	speed; 
	/// <summary>
	/// Last facing direction applied by Rotating; Repositioning keeps turning toward it when there
	/// is no input.
	/// </summary>
	private		Vector3	lastDirection;
	public		Animator	anim;
	/// <summary>
	/// Animator parameter hashes filled in Awake, so FixedUpdate can set parameters without string
	/// lookups.
	/// </summary>
	private		int		speedFloat;
	private		int		jumpBool;
	private		int		hFloat;
	private		int		vFloat;
	private		int		flyBool;
	private		int		groundedBool;
	private		Transform	cameraTransform;
	/// <summary>
	/// Digital axis values, each -1, 0 or 1, built from the joystick hold flags in Update and read
	/// in FixedUpdate.
	/// </summary>
	private		float h;
	private		float v;
	private		bool aim;
	private		bool run;
	private		bool sprint;
	private		bool isMoving;
	private		bool fly;
	
	/// <summary>
	/// Half the collider's height (bounds extents y); IsGrounded casts this far plus 0.1 below the
	/// pivot.
	/// </summary>
	private		float	distToGround;
	/// <summary>
	/// sprintSpeed / runSpeed, 2.0 / 1.0 = 2 with the defaults; scales the fly force while
	/// sprinting.
	/// </summary>
	private	float	sprintFactor;
	
	public SimpleJoystick joyStickHandler;
	
	/// <summary>
	/// Set each Update from the joystick axes with a 0.05 dead zone; each is false whenever
	/// joystickUp is true.
	/// </summary>
	public bool leftHold;
	public bool rightHold;
	public bool forwardHold;
	public bool backwardHold;
	
	//for repairing Tasks
	public bool isWheelRepairing;
	/// <summary>
	/// Each tool has a trio: an is-flag held true while its button is down, a float sent to the
	/// animator as a blend value, and a mode flag set by goInRepairingMode and cleared by
	/// allowMoving.
	/// </summary>
	public float wheelRepairing;
	public bool wheelRepairingMode;
	
	public bool isHammerUsing;
	public float dentingHammer;
	public bool hammerUsingMode;
	
	public bool isPainting;
	public float painting;
	public bool paintingMode;
	
	public bool isLightRepairing;
	public float lightRepairing;
	public bool lightRepairingMode;
	
	public bool isEngineRepairing;
	public float engineRepairing;
	public bool engineRepairingMode;
	
	public bool isStickering;
	public float stickering;
	public bool stickeringMode;
	
	public bool isWindCleaning;
	public float windCleaning;
	public bool windCleaningMode;
	
	/// <summary>
	/// Shared task progress from 0 to 1; each frame adds increaseAmount * deltaTime, so at 0.125
	/// the bar fills after 8 seconds of held progress.
	/// </summary>
	public Image fillBar;
	
	
	public GameObject		wheelRepairButton;
	public GameObject		hammerUseButton;
	public GameObject		lightRepairingButton;
	public GameObject		engineRepairingButton;
	public GameObject		paintingButton;
	public GameObject		stickeringButton;
	public GameObject		windScreenButton;
	public GameObject		touchPad;
	public GameObject		CarWashButton;

	void Awake()
	{
		fillBar.fillAmount = 0;
		// Camera.main must exist by Awake; Rotating uses this camera's forward as the movement
		// frame.
		cameraTransform = Camera.main.transform;
		speedFloat = Animator.StringToHash("Speed");
		jumpBool = Animator.StringToHash("Jump");
		hFloat = Animator.StringToHash("H");
		vFloat = Animator.StringToHash("V");

		wheelRepairing = Animator.StringToHash("WheelRepair");
		dentingHammer = Animator.StringToHash("hammerHtting");
		painting = Animator.StringToHash("painting");
		lightRepairing = Animator.StringToHash("lightRepair");
		engineRepairing = Animator.StringToHash("engineRepair");
		stickering = Animator.StringToHash("stickering");
		windCleaning = Animator.StringToHash("windCleaning");
		
		flyBool = Animator.StringToHash("Fly");
		groundedBool = Animator.StringToHash("Grounded");

		// Needs a Collider on the same GameObject.
		distToGround = GetComponent<Collider>().bounds.extents.y;

		// Computed once, so changing sprintSpeed or runSpeed at runtime does not update it.
		sprintFactor = (sprintSpeed / runSpeed);
	}

	void Start()
	{
		// carNumber indexes colorParticles and colorParticles2 in the painting handlers, so both
		// arrays need an entry at that index.
		carNumber = levelHandlerScript.carNumber;
	}

	bool IsGrounded() 
	{ 
		// Grounded when anything is hit within distToGround + 0.1 below the pivot; a 2-unit tall
		// collider gives extents 1 and a 1.1-unit ray.
		return Physics.Raycast(transform.position,-Vector3.up, distToGround + 0.1f); 
	}
	
	/// <summary>
	/// Copied from MyGameConstants in goInRepairingMode; allowMoving reads it again to choose
	/// between restoring the on-foot view (not 9) and giving control back to the car (9).
	/// </summary>
	public int currentTask;
	
	public LevelHandler levelHandlerScript;
	
	/// <summary>
	/// Makes the half-way removeDent call happen a single time per hammer task; allowMoving resets
	/// it.
	/// </summary>
	public bool once;
	
	public GameObject camPosition;
	public GameObject MainCam;
	public GameObject stickeringTool;
	public GameObject progressBar;
	
	public soundManagerGamePlay soundHandler;
	
	public float increaseAmount;

	public GameObject[] colorParticles;

	public GameObject[] colorParticles2;
	
	public int carNumber;
	
	/// <summary>
	/// Marks the joystick released before disabling it, so Update's hold checks read false.
	/// </summary>
	public void hideJoyStick()
	{
		joyStickHandler.joystickUp = true;
		joyStickHandler.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Task 9 is the car wash and only turns on carWashCam; other tasks switch to the camPosition
	/// view, hide the touch pad and freeze the walk animation. Numbers with no branch below, such
	/// as 7, set no mode and show no button.
	/// </summary>
	public void goInRepairingMode()
	{
		currentTask = MyGameConstants.currentTask;
		if(currentTask != 9)
		{
			levelHandlerScript.repairingModeOn = true;
			progressBar.SetActive(true);
			camPosition.SetActive(true);
			MainCam.SetActive(false);
			touchPad.SetActive(false);
			// Zeroing speed and the Speed parameter, then releasing the joystick, stops the walk
			// animation before the mode flags take effect.
			speed = 0;
			anim.SetFloat("Speed", 0);
			joyStickHandler.OnPointerUp();
			
		}
		else
		{
			carWashCam.SetActive(true);
		}
		
		if(currentTask == 1)
		{
			wheelRepairingMode = true;
			wheelRepairButtonShow();
		}
		else if(currentTask == 2)
		{
			paintingMode = true;
			paintButtonShow();
		}
		else if(currentTask == 3)
		{
			hammerUsingMode = true;
			dentingButtonShow();
		}
		else if(currentTask == 4)
		{
			stickeringTool.SetActive(false);
			stickeringMode = true;
			stickeringButtonShow();
		}
		else if(currentTask == 5)
		{
			engineRepairingMode = true;
			EngineRepairButtonShow();
		}
		else if(currentTask == 6)
		{
			lightRepairingMode = true;
			lightRepairButtonShow();
		}
		
		else if(currentTask == 8)
		{
			windCleaningMode = true;
			windCleaningButtonShow();
		}
		else if(currentTask == 9)
		{
			carWashMode = true;
			// 0.125 per second fills the bar in 8 seconds, and brushing switches to showering at
			// 0.5, after 4 seconds.
			increaseAmount = 0.125f;
			// Setting isWashingCar here lets Update start filling the bar right away, before any
			// button press.
			isWashingCar = true;
			
		}
		
	}
	
	public void wheelRepairButtonShow()
	{
		wheelRepairButton.SetActive(true);
	}
	
	public void CarWashButtonShow()
	{
		CarWashButton.SetActive(true);
	}
	
	public void paintButtonShow()
	{
		paintingButton.SetActive(true);
	}
	
	public void dentingButtonShow()
	{
		hammerUseButton.SetActive(true);
	}
	
	public void stickeringButtonShow()
	{
		stickeringButton.SetActive(true);
	}
	
	public void EngineRepairButtonShow()
	{
		engineRepairingButton.SetActive(true);
	}
	
	public void lightRepairButtonShow()
	{
		lightRepairingButton.SetActive(true);
	}
	
	public void windCleaningButtonShow()
	{
		windScreenButton.SetActive(true);
	}

	public GameObject carWashCam;
	
	public Animation[] brushes;

	public GameObject[] shower;
	
	public bool isShowering;

	public bool carWashMode;
	
	public bool isWashingCar;

	public RCC_CarControllerV3 car;

	/// <summary>
	/// Clears every other tool flag so only the wash advances in Update. Before showering starts it
	/// spins each brush with clip "BrushRotation" plus its index, so brush i needs a clip named
	/// BrushRotation0, BrushRotation1 and so on; afterwards it turns on the shower objects.
	/// </summary>
	public void carWashButtonDown()
	{
		isWashingCar = true;
		isEngineRepairing = false;
		isLightRepairing = false;
		isWheelRepairing = false;
		isHammerUsing = false;
		isPainting = false;
		isStickering = false;
		isWindCleaning = false;
		
		if(!isShowering)
		{
			soundHandler.playBrushingSound(true);
			for(int i=0; i<brushes.Length; i++)
			{
				if(brushes[i].isPlaying == false)
				{
					brushes[i].Play("BrushRotation" + i.ToString());
				}
			}
		}
		else
		{
		
			soundHandler.playShoweringToolSound(true);

			for(int i=0; i<shower.Length; i++)
			{
				shower[i].SetActive(true);
			}
		}
	
	}
	
	/// <summary>
	/// Both sounds stop on every release, but brushes, showers and isWashingCar are only changed
	/// while carWashMode is on.
	/// </summary>
	public void carWashButtonUp()
	{
		soundHandler.playBrushingSound(false);
		soundHandler.playShoweringToolSound(false);

		if(carWashMode)
		{
			isWashingCar = false;
			if(!isShowering)
			{
				for(int i=0; i<brushes.Length; i++)
				{
					if(brushes[i].isPlaying == true)
					{
						brushes[i].Stop();
					}
				}
			}
			else
			{
			
				for(int i=0; i<shower.Length; i++)
				{
					shower[i].SetActive(false);
				}
			}
			
			
		}
	}
	
	/// <summary>
	/// Each tool's Down handler starts its sound, sets its is-flag and animator bool and writes a
	/// blend float; Up stops the sound and, only while the mode is on, clears the is-flag and
	/// resets the float. The animator bool is not cleared on release; allowMoving does that after a
	/// 3-second wait. The wheel uses 0.6 while held and 0.4 on release.
	/// </summary>
	public void wheelReparingButtonDown()
	{
		soundHandler.playWheelToolSound(true);
		isWheelRepairing = true;
		anim.SetBool("RepairingWheel", isWheelRepairing);
		wheelRepairing = 0.6f;
		anim.SetFloat("WheelRepair", wheelRepairing);
	}
	
	public void wheelRepairingButtonUp()
	{
		soundHandler.playWheelToolSound(false);
		if(wheelRepairingMode)
		{
			isWheelRepairing = false;
			wheelRepairing = 0.4f;
			anim.SetFloat("WheelRepair", wheelRepairing);
		}
	}
	
	/// <summary>
	/// Stickering blends at 1 while held and 0 on release; allowMoving later ramps it to 2 and then
	/// sets 3.
	/// </summary>
	public void stickeringButtonDown()
	{
		soundHandler.playStickeringToolSound(true);
		isStickering = true;
		anim.SetBool("isStickering", isStickering);
		stickering = 1;
		anim.SetFloat("stickering", stickering);
	}
	
	public void stickeringButtonUp()
	{
		soundHandler.playStickeringToolSound(false);
		if(stickeringMode)
		{
			isStickering = false;
			stickering = 0;
			anim.SetFloat("stickering", stickering);
		}
	}
	
	public void hammerUseButtonDown()
	{
		soundHandler.playDentingToolSound(true);
		isHammerUsing = true;
		anim.SetBool("hammerUse", isHammerUsing);
		dentingHammer = 0.5f;
		anim.SetFloat("hammerHtting", dentingHammer);
	}
	
	public void hammerUseButtonUp()
	{
		soundHandler.playDentingToolSound(false);
		if(hammerUsingMode)
		{
			isHammerUsing = false;
			dentingHammer = 0;
			anim.SetFloat("hammerHtting", dentingHammer);
		}
	}
	
	/// <summary>
	/// The particle pair for the current car is shown only while the paint button is held.
	/// </summary>
	public void paintingButtonDown()
	{
		colorParticles[carNumber].SetActive(true);
		colorParticles2[carNumber].SetActive(true);
		soundHandler.playPaintingToolSound(true);
		isPainting = true;
		anim.SetBool("isPainting", isPainting);
		painting = 0.5f;
		anim.SetFloat("painting", painting);
	}
	
	public void paintingButtonUp()
	{
		colorParticles[carNumber].SetActive(false);
		colorParticles2[carNumber].SetActive(false);

		soundHandler.playPaintingToolSound(false);
		if(paintingMode)
		{
			isPainting = false;
			painting = 0;
			anim.SetFloat("painting", painting);
		}
	}
	
	public void lightRepairingButtonDown()
	{
		soundHandler.playLightToolSound(true);
		isLightRepairing = true;
		anim.SetBool("isLightRepair", isLightRepairing);
		lightRepairing = 0.5f;
		anim.SetFloat("lightRepair", lightRepairing);
	}
	
	public void lightRepairingButtonUp()
	{
		soundHandler.playLightToolSound(false);
		if(lightRepairingMode)
		{
			isLightRepairing = false;
			lightRepairing = 0;
			anim.SetFloat("lightRepair", lightRepairing);
		}
	}
	
	public void windCleaningButtonDown()
	{
		soundHandler.playWindScreenToolSound(true);
		isWindCleaning = true;
		anim.SetBool("isWindCleaning", isWindCleaning);
		windCleaning = 0.5f;
		anim.SetFloat("windCleaning", windCleaning);
	}
	
	public void windCleaningButtonUp()
	{
		soundHandler.playWindScreenToolSound(false);
		if(windCleaningMode)
		{
			isWindCleaning = false;
			windCleaning = 0;
			anim.SetFloat("windCleaning", windCleaning);
		}
	}
	
	public void engineRepairingButtonDown()
	{
		soundHandler.playEngineToolSound(true);
		isEngineRepairing = true;
		anim.SetBool("isEngineRepair", isEngineRepairing);
		engineRepairing = 0.5f;
		anim.SetFloat("engineRepair", engineRepairing);
	}
	
	public void engineRepairingButtonUp()
	{
		soundHandler.playEngineToolSound(false);
		if(engineRepairingMode)
		{
			isEngineRepairing = false;
			engineRepairing = 0;
			anim.SetFloat("engineRepair", engineRepairing);
		}
	}

	public bool dirtTexture1;

	public bool dirtTexture2;
	
	void Update()
	{
		// Car-wash progress runs ahead of the mode check. Below 0.5 it brushes; the first frame at
		// or past 0.5 switches to showers once, guarded by isShowering; at 1 it finishes. When
		// neither threshold applies and the shower sound is not playing, the brushing sound and
		// any stopped brushes are started again.
		if(isWashingCar)
		{
			fillBar.fillAmount += increaseAmount * Time.deltaTime;
			
			
			
			if(fillBar.fillAmount >= 1)
			{
				isWashingCar = false;
				soundHandler.playBrushingSound(false);
				soundHandler.playShoweringToolSound(false);
				levelHandlerScript.setTexture();
				// allowMoving is started by name; isWashingCar is cleared just above, so this
				// block does not start it again.
				StartCoroutine("allowMoving");
				
			}
			
			else if(fillBar.fillAmount >= 0.5f && !isShowering)
			{
				soundHandler.playBrushingSound (false);
				soundHandler.playShoweringToolSound(true);
				isShowering = true;
				for(int i=0; i<brushes.Length; i++)
				{
					if(brushes[i].isPlaying == true)
					{
						brushes[i].Stop();
					}
				}
				
				for(int i=0; i<shower.Length; i++)
				{
					shower[i].SetActive(true);
				}
				
			}
			
			else if (!soundHandler.showring.isPlaying)
			{
				soundHandler.playBrushingSound(true);
				for(int i=0; i<brushes.Length; i++)
				{
					if(brushes[i].isPlaying == false)
					{
						brushes[i].Play("BrushRotation" + i.ToString());
					}
				}
			}
		}
		// The joystick is read only when no task mode is set.
		if(!wheelRepairingMode && !hammerUsingMode && !paintingMode && !lightRepairingMode && !engineRepairingMode && !stickeringMode && !windCleaningMode && !carWashMode)
		{
		
			// With the stick held, a horizontal value of -0.3 passes the -0.05 threshold, so
			// leftHold is true and h becomes -1.
			if(joyStickHandler.horizontalJoyStick_Movement < -0.05f && joyStickHandler.joystickUp == false)
			{
				leftHold = true;
			}
			else
			{
				leftHold = false;
			}
			
			if(joyStickHandler.horizontalJoyStick_Movement > 0.05f && joyStickHandler.joystickUp == false)
			{
				rightHold = true;
			}
			else
			{
				rightHold = false;
			}
			
			if(joyStickHandler.verticalJoyStick_Movement > 0.05f && joyStickHandler.joystickUp == false)
			{
				forwardHold = true;
			}
			else
			{
				forwardHold = false;
			}
			
			if(joyStickHandler.verticalJoyStick_Movement < -0.05f && joyStickHandler.joystickUp == false)
			{
				backwardHold = true;
			}
			else
			{
				backwardHold = false;
			}
			
			// Opposite holds cancel to 0; the analog magnitude is discarded and only direction is
			// kept.
			if(leftHold && !rightHold)
			{
				h = -1;
			}
			else if(rightHold && !leftHold)
			{
				h = 1;
			}
			else
			{
				h = 0;
			}
			
			if(forwardHold && !backwardHold)
			{
				v = 1;
			}
			else if(backwardHold && !forwardHold)
			{
				v = -1;
			}
			else
			{
				v = 0;
			}
		
			// Fly toggles on each press; Run and Sprint follow the held state of their Input
			// Manager buttons.
			if(Input.GetButtonDown("Fly")) fly = !fly;
			run = Input.GetButton("Run");
			sprint = Input.GetButton("Sprint");
			
			// With h and v limited to -1, 0 or 1, this is true when any hold flag wins its axis.
			isMoving = Mathf.Abs(h) > 0.1 || Mathf.Abs(v) > 0.1;
			
		}
		else
		{
			// While a mode is on and Speed is still positive, this frame only zeroes Speed and
			// releases the joystick, returning before any progress is added.
			if(wheelRepairingMode || hammerUsingMode || paintingMode || lightRepairingMode || engineRepairingMode || stickeringMode || windCleaningMode || carWashMode)
			{
				if(anim.GetFloat("Speed") > 0)
				{
					anim.SetFloat("Speed", 0);
					joyStickHandler.OnPointerUp();
					joyStickHandler.joystickUp = true;
					return;
				}
			}
			
			// At most one tool advances per frame, checked in this order, and only while its
			// button holds the is-flag true.
			if(isWheelRepairing)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playWheelToolSound(false);
					// StartCoroutine runs allowMoving up to its first yield at once; with the mode
					// on, that part clears the is-flag, so this branch does not fire again next
					// frame.
					StartCoroutine("allowMoving");
				}
			}
			else if(isWashingCar)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				
				
				
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playBrushingSound(false);
					soundHandler.playShoweringToolSound(false);
					levelHandlerScript.setTexture();
					StartCoroutine("allowMoving");
					
				}
				
				else if(fillBar.fillAmount >= 0.5f && !isShowering)
				{
					soundHandler.playBrushingSound(false);
					soundHandler.playShoweringToolSound(true);
					isShowering = true;
					for(int i=0; i<brushes.Length; i++)
					{
						if(brushes[i].isPlaying == true)
						{
							brushes[i].Stop();
						}
					}
					
					for(int i=0; i<shower.Length; i++)
					{
						shower[i].SetActive(true);
					}
					
				}
				
			}
			else if(isHammerUsing)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playDentingToolSound(false);
					levelHandlerScript.removeDent();
					StartCoroutine("allowMoving");
				}
				else if(fillBar.fillAmount >=0.5f && !once)
				{
					once = true;
					levelHandlerScript.removeDent();
				}
			}
			else if(isPainting)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					colorParticles[carNumber].SetActive(false);
					colorParticles2[carNumber].SetActive(false);
					
					soundHandler.playPaintingToolSound(false);
					// Needs a switchHands component on this GameObject.
					GetComponent<switchHands>().switchToRight();
					levelHandlerScript.setTexture();
					StartCoroutine("allowMoving");
				}
			}
			else if(isLightRepairing)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playLightToolSound(false);
					levelHandlerScript.showLight();
					StartCoroutine("allowMoving");
				}
			}
			else if(isEngineRepairing)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playEngineToolSound(false);
					levelHandlerScript.requiresEngineRepair = false;
					levelHandlerScript.bonutHandler(false);
					StartCoroutine("allowMoving");
				}
			}
			else if(isStickering)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playStickeringToolSound(false);
					levelHandlerScript.showSticker();
					StartCoroutine("allowMoving");
				}
			}
			else if(isWindCleaning)
			{
				fillBar.fillAmount += increaseAmount * Time.deltaTime;
				if(fillBar.fillAmount >= 1)
				{
					soundHandler.playWindScreenToolSound(false);
					levelHandlerScript.dirtTextureHandler();
					StartCoroutine("allowMoving");
				}
				else	if(fillBar.fillAmount >=0.3f && !dirtTexture1)
				{
					dirtTexture1 = true;
					levelHandlerScript.dirtTextureHandler();
				}
				else	if(fillBar.fillAmount >=0.6f && !dirtTexture2)
				{
					dirtTexture2 = true;
					levelHandlerScript.dirtTextureHandler();
				}
			}
		}
	}
	
	/// <summary>
	/// Handles the first mode that is set, in the order hammer, painting, light, engine, wheel,
	/// wind, sticker, car wash. It clears that mode and is-flag, hides the button and pushes the
	/// blend float to its end value, then after a 3-second wait sends the cleared is-flag to the
	/// animator bool. The common tail restores controls, resets progress and calls taskCompleted.
	/// </summary>
	IEnumerator allowMoving()
	{
		if(hammerUsingMode)
		{
			isHammerUsing = false;
			hammerUsingMode = false;
			hammerUseButton.SetActive(false);
			// Setting 0 then 1 in the same frame leaves the animator parameter at 1.
			dentingHammer = 0;
			anim.SetFloat("hammerHtting", dentingHammer);
			dentingHammer = 1;
			anim.SetFloat("hammerHtting", dentingHammer);
			yield return new WaitForSeconds(3);
			anim.SetBool("hammerUse", isHammerUsing);
		}
		else if(paintingMode)
		{
			isPainting = false;
			paintingMode = false;
			paintingButton.SetActive(false);
			painting = 0;
			anim.SetFloat("painting", painting);
			painting = 1;
			anim.SetFloat("painting", painting);
			yield return new WaitForSeconds(3);
			anim.SetBool("isPainting", isPainting);
		}
		else if(lightRepairingMode)
		{
			isLightRepairing = false;
			lightRepairingMode = false;
			lightRepairingButton.SetActive(false);
			lightRepairing = 0;
			anim.SetFloat("lightRepair", lightRepairing);
			lightRepairing = 1;
			anim.SetFloat("lightRepair", lightRepairing);
			yield return new WaitForSeconds(3);
			anim.SetBool("isLightRepair", isLightRepairing);
		}
		else if(engineRepairingMode)
		{
			isEngineRepairing = false;
			engineRepairingMode = false;
			engineRepairingButton.SetActive(false);
			engineRepairing = 0;
			anim.SetFloat("engineRepair", engineRepairing);
			engineRepairing = 1;
			anim.SetFloat("engineRepair", engineRepairing);
			yield return new WaitForSeconds(3);
			anim.SetBool("isEngineRepair", isEngineRepairing);
		}
		else if(wheelRepairingMode)
		{
			isWheelRepairing = false;
			wheelRepairingMode = false;
			wheelRepairButton.SetActive(false);
			// Ramps 0.7 toward 1 by 0.01 every 0.05 s, about 30 steps or 1.5 s; the break ends the
			// loop well before its 300-step cap.
			wheelRepairing = 0.7f;
			anim.SetFloat("WheelRepair", wheelRepairing);
			for(int i=0; i<300; i++)
			{
				yield return new WaitForSeconds(0.05f);
				wheelRepairing +=0.01f;
				anim.SetFloat("WheelRepair", wheelRepairing);
				if(wheelRepairing >= 1)
				{
					wheelRepairing = 1;
					anim.SetFloat("WheelRepair", wheelRepairing);
					break;
				}
			}
			
			
			wheelRepairing = 1;
			anim.SetFloat("WheelRepair", wheelRepairing);
			yield return new WaitForSeconds(3);
			anim.SetBool("RepairingWheel", isWheelRepairing);
		}
		else if(windCleaningMode)
		{
			isWindCleaning = false;
			windCleaningMode = false;
			windScreenButton.SetActive(false);
			windCleaning = 0;
			anim.SetFloat("windCleaning", windCleaning);
			windCleaning = 1;
			anim.SetFloat("windCleaning", windCleaning);
			yield return new WaitForSeconds(3);
			anim.SetBool("isWindCleaning", isWindCleaning);
		}
		else if(stickeringMode)
		{
			isStickering = false;
			stickeringMode = false;
			stickeringButton.SetActive(false);
			stickering = 1;
			anim.SetFloat("stickering", stickering);
			// Ramps 1 toward 2 by 0.1 every 0.05 s, about 10 steps or 0.5 s, then jumps to 3
			// before the 3-second hold.
			for(int i=0; i<300; i++)
			{
				yield return new WaitForSeconds(0.05f);
				stickering +=0.1f;
				anim.SetFloat("stickering", stickering);
				if(stickering >= 2)
				{
					stickering = 2;
					anim.SetFloat("stickering", stickering);
					break;
				}
			}
			
			
			stickering = 3;
			anim.SetFloat("stickering", stickering);
			yield return new WaitForSeconds(3);
			anim.SetBool("isStickering", isStickering);
		}
		else if(carWashMode)
		{
			isWashingCar = false;
			carWashMode = false;
			CarWashButton.SetActive(false);
			for(int i=0; i < brushes.Length; i++)
			{
				if(brushes[i].isPlaying == true)
				{
					brushes[i].Stop();
				}
			}
			
			for(int i=0; i<shower.Length; i++)
			{
				shower[i].SetActive(false);
			}
		}
		// For tasks other than 9 the on-foot camera and joystick return; for the car wash the car
		// regains control and its rigidbody is dynamic again.
		if(currentTask != 9)
		{
			touchPad.SetActive(true);
			joyStickHandler.gameObject.SetActive (true);
			camPosition.SetActive(false);
			MainCam.SetActive(true);
		}
		else
		{
			car.canControl = true;
			car.gameObject.GetComponent<Rigidbody>().isKinematic = false;
		}
		levelHandlerScript.rePosition = false;
		levelHandlerScript.repairingModeOn = false;
		progressBar.SetActive(false);
		
		// Resets shared progress so the next task starts from an empty bar.
		fillBar.fillAmount = 0;
		once = false;
		carWashCam.SetActive (false);
		levelHandlerScript.taskCompleted();
	}
	
	
	
	/// <summary>
	/// Pushes h, v and fly to the animator every physics step and turns gravity off while flying.
	/// </summary>
	void FixedUpdate()
	{	
		anim.SetFloat(hFloat, h);
		anim.SetFloat(vFloat, v);
		anim.SetBool(flyBool, fly);
		
		GetComponent<Rigidbody>().useGravity = !fly;
		
		anim.SetBool(groundedBool, IsGrounded());

		if(fly)
		{
			FlyManagement(h, v);
		}
		else
		{
			MovementManagement(h, v, run, sprint);
			JumpManagement(); 
		}
	}
	
	private void FlyManagement(float horizontal, float vertical)
	{
		Vector3 direction = Rotating(horizontal, vertical);
		
		// Force magnitude is flySpeed * 100, 400 with the defaults, doubled to 800 while sprinting
		// with the default speeds.
		GetComponent<Rigidbody>().AddForce(direction * (flySpeed * 100) * ((sprint) ? sprintFactor : 1));
	}
	
	/// <summary>
	/// The Jump bool is cleared each step while vertical velocity stays below 10. On a Jump press
	/// the impulse applies only when speed is above 0, the cooldown has run out and aim is off; the
	/// velocity is replaced by (0, jumpHeight, 0).
	/// </summary>
	private void JumpManagement()
	{
		if(GetComponent<Rigidbody>().velocity.y < 10)
		{
			anim.SetBool(jumpBool, false);
			
			if(timeToNextJump > 0)
			{
				timeToNextJump -= Time.deltaTime;
			}
		}
		
		if(Input.GetButtonDown("Jump"))
		{
			anim.SetBool(jumpBool, true);
			
			if(speed > 0 && timeToNextJump <= 0 && !aim)
			{
				GetComponent<Rigidbody>().velocity = new Vector3(0, jumpHeight, 0);
				timeToNextJump = jumpCooldown;
			}
		}
	}
	
	/// <summary>
	/// Each moving branch sets speed to walkSpeed; the Speed parameter is damped over speedDampTime
	/// toward it.
	/// </summary>
	private void MovementManagement(float horizontal, float vertical, bool running, bool sprinting)
	{
		Rotating(horizontal, vertical);
		
		if(isMoving)
		{
			if(sprinting)
			{
				speed = walkSpeed;
			}
			else if(running)
			{
				speed = walkSpeed;
			}
			else
			{
				speed = walkSpeed;
			}
			
			anim.SetFloat("Speed", speed, speedDampTime, Time.deltaTime);
		}
		else
		{
			speed = 0;
			anim.SetFloat(speedFloat, 0);
		}
		
		GetComponent<Rigidbody>().AddForce(Vector3.forward * speed);
	}
	
	/// <summary>
	/// Builds a camera-relative frame: right = (z, 0, -x) is forward turned 90 degrees about up, so
	/// forward (0,0,1) gives right (1,0,0). The returned direction is also the force direction
	/// FlyManagement uses.
	/// </summary>
	private Vector3 Rotating(float horizontal, float vertical)
	{
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		
		// When walking, the camera's pitch is dropped so looking up or down does not tilt the
		// character; in flight the pitch is kept.
		if(!fly) forward.y = 0;
		
		forward = forward.normalized;
		Vector3 right = new Vector3(forward.z, 0, -forward.x);

		Vector3 targetDirection;
		float finalTurnSmoothing;
		
		if(IsAiming())
		{
			targetDirection = forward;
			finalTurnSmoothing = aimTurnSmoothing;
		}
		else
		{
			targetDirection = (forward * vertical) + (right * horizontal);
			finalTurnSmoothing = turnSmoothing;
		}
		
		if((isMoving && targetDirection != Vector3.zero) || IsAiming())
		{	
			Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);
			
			// In flight the body is pitched 90 degrees to lie along the travel direction.
			if(fly) targetRotation *= Quaternion.Euler(90f,0,0);
			
			// Slerps a fraction of turnSmoothing * deltaTime per step; 3 * 0.02 = 0.06 of the way
			// at a 0.02 s fixed step.
			Quaternion newRotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, targetRotation, finalTurnSmoothing * Time.deltaTime);
			GetComponent<Rigidbody>().MoveRotation(newRotation);
			lastDirection = targetDirection;
		}
		
		// Since h and v are only -1, 0 or 1, Repositioning runs only when both are 0.
		if(!(Mathf.Abs(h) > 0.9 || Mathf.Abs(v) > 0.9))
		{
			Repositioning();
		}
		
		return targetDirection;
	}
	
	/// <summary>
	/// Keeps turning toward lastDirection with its vertical part removed, so the body eases back to
	/// level facing.
	/// </summary>
	private void Repositioning()
	{
		Vector3 direction = lastDirection;
		if(direction != Vector3.zero)
		{
			direction.y = 0;
			Quaternion targetRotation = Quaternion.LookRotation (direction, Vector3.up);
			Quaternion newRotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, targetRotation, turnSmoothing * Time.deltaTime);
			GetComponent<Rigidbody>().MoveRotation(newRotation);
		}
	}
	
	public bool IsFlying()
	{
		return fly;
	}

	/// <summary>
	/// Aiming is reported as off, so Rotating uses camera-relative input with turnSmoothing.
	/// </summary>
	public bool IsAiming()
	{
		return false;
	}

	public bool isSprinting()
	{
		return sprint && !aim && isMoving;
	}
}
