/*
 * Drives the player fish: it moves right at a fixed speed, is pulled down above the water line and
 * pushed up below it, and a tap makes it charge toward the line. Its body is a chain of BodyPart
 * segments that follow the head each LateUpdate. The segments are rebuilt into a textured strip
 * mesh and also move the circle colliders. Crossing the line clamps the speed, makes a splash and
 * disturbs the water surface; hitting an obstacle kills the fish and explodes it 0.6 seconds
 * later. Init must run, setting instance, before Start, or Start removes the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Fish : MonoBehaviour
{
	/// <summary>
	/// Set in Init rather than Awake; Start removes any Fish component that is not this instance.
	/// </summary>
	public static Fish instance;

	MeshRenderer meshRenderer;
	MeshFilter meshFilter;
	Mesh mesh;

	[HideInInspector]
	public Vector2 velocity;

	Sprite particleSprite;

	float segmentHeight;
	float segmentLength;

	/// <summary>
	/// Horizontal distance from the fish to the camera, eased each frame by HandleCamera.
	/// </summary>
	float currentCamOffsetX;

	/// <summary>
	/// underWater is recomputed every frame from the water line, but lastUnderWater only changes
	/// when OnPassWaterLine accepts a crossing.
	/// </summary>
	bool underWater = false;
	bool lastUnderWater = false;
	bool charging = false;
	/// <summary>
	/// Vertical velocity at the last accepted crossing. A new crossing counts only if velocity.y
	/// has the opposite sign. Since this starts at 0, the first accepted crossing must be moving
	/// downward.
	/// </summary>
	float lastVelocityPassWaterLine;
	/// <summary>
	/// Seconds since death in game time; the explosion fires once when it passes 0.6.
	/// </summary>
	float deadTimer;
	[HideInInspector]
	public bool alive = true;
	[HideInInspector]
	public bool passedTutorial = true; // Can tapp during pass tutorial

	/// <summary>
	/// Obstacle hit on death, kept so it can be exploded when deadTimer passes 0.6.
	/// </summary>
	Mine collisionMine;

	float particleSpawnTimer;

	/// <summary>
	/// Set on death and consumed on the next LateUpdate, so the snapshot is taken one frame after
	/// the hit.
	/// </summary>
	bool takeSnapshot = false;
	[HideInInspector]
	public bool displayFish = false;

	Sfx sfxUnderWater;
	Sfx sfxSplash;
	Sfx sfxLeaveWater;
	Sfx sfxDie;
	Sfx sfxExplosion;
	Sfx sfxCompleted;
	Sfx sfxStar;
	public Sfx sfxScore;

	/// <summary>
	/// InitMesh overwrites this with the count it is given; the mesh has two vertices per part.
	/// </summary>
	public int bodyPartsCount = 20;
	/// <summary>
	/// Part 0 is the front of the chain and is placed headIndex segments ahead of the transform, so
	/// part headIndex sits near the transform and serves as the head for position, rotation and
	/// particles.
	/// </summary>
	public int headIndex = 3;
	List<BodyPart> bodyParts = new List<BodyPart>();

	/// <summary>
	/// Each entry gets its own CircleCollider2D in Init, and its index must point into bodyParts.
	/// </summary>
	public List<BodyPartCollider> bodyPartColliders = new List<BodyPartCollider>();

	public float speedX = 5.0f;
	public float leftEdgeCameraOffset = 2.0f;
	public float cameraFollowAtY = 5.0f;
	public float chargeBounceMaxVelocity = 10.0f;
	public float noChargeBounceMaxVelocity = 8.0f;
	public float chargeVelocity = 25.0f;
	public float chargeAcceleration = 3.0f;
	public float splashStrength = 0.3f;
	Sprite fishSprite;

	[HideInInspector]
	public float timeUntilSnapShot = 0.0f;

	bool tutorialUp = false;
	bool tutorialDown = false;
	public bool showTutorialUpText = false;
	public bool showTutorialDownText = false;
	float handleTutorialUpTimer;
	float handleTutorialDownTimer;

	/// <summary>
	/// Counts accepted crossings only after the level has started; the tutorial pauses begin from
	/// the second crossing.
	/// </summary>
	int passWaterLineCount = 0;

	bool passedHighscoreLine = false;

	Transform trans;
	Camera mainCamera;

	/// <summary>
	/// World position of the head segment, which is not the transform position.
	/// </summary>
	public float headY
	{
		get { return bodyParts[headIndex].y; }
	}

	public float headX
	{
		get { return bodyParts[headIndex].x; }
	}

	public float rotation
	{
		// Segment angles use π/2 for facing right, so this is the heading plus 90 degrees, in
		// degrees.
		get { return bodyParts[headIndex].angle * Mathf.Rad2Deg; }
	}

	void Awake()
	{
		trans = transform;
		mainCamera = Camera.main;
	}

	/// <summary>
	/// Start runs after Init has set instance, so any other Fish left on the object disables and
	/// destroys itself.
	/// </summary>
	void Start ()
	{
		if (instance != this)
		{
			enabled = false;
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// Turns the sprite-based fish into a mesh fish. The sprite is read before its SpriteRenderer
	/// is removed, and the material texture must exist before InitMesh reads its size. While the
	/// high score is under 5, both tutorial prompts are armed.
	/// </summary>
	public void Init()
	{
		instance = this;

		trans = transform;
		mainCamera = Camera.main;


		velocity = Vector3.zero;

		passedTutorial = true;
		if (Globals.highScore < 5) {
			tutorialUp = tutorialDown = true;
			passedTutorial = false;
		}

		DestroyImmediate(GetComponent<FishSelectionPortrait> ());

		Sprite sprite = fishSprite = GetComponent<SpriteRenderer>().sprite;
		DestroyImmediate(GetComponent<SpriteRenderer>());

		particleSprite = GameHandler.instance.particleSprite;

		// The kinematic body lets the child colliders report OnTriggerEnter2D while the position
		// is set directly by script instead of by physics.
		Rigidbody2D rigidbody = gameObject.AddComponent<Rigidbody2D>();
		rigidbody.gravityScale = 0;
		rigidbody.isKinematic = true;
		rigidbody.fixedAngle = true;
		rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		rigidbody.interpolation = RigidbodyInterpolation2D.Interpolate;

		meshRenderer = gameObject.AddComponent<MeshRenderer>();
		meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshRenderer.receiveShadows = false;
		meshRenderer.material = new Material(Shader.Find("Sprites/Default"));
		meshRenderer.material.mainTexture = sprite.texture;
		// A negative bias samples sharper mip levels, so the stretched sprite stays crisp.
		meshRenderer.material.mainTexture.mipMapBias = -0.5f;
		meshFilter = gameObject.AddComponent<MeshFilter>();
		meshFilter.mesh = mesh = new Mesh();

		InitMesh(sprite.textureRect, bodyPartsCount);

		// The colliders live on a child object; assigning collider destroys any earlier one, so
		// repeated setup does not stack colliders.
		GameObject collidersContainer = new GameObject("Colliders");
		collidersContainer.transform.parent = trans;
		collidersContainer.transform.localPosition = Vector3.zero;
		for (int i=0; i<bodyPartColliders.Count; i++)
		{
			bodyPartColliders[i].collider = collidersContainer.AddComponent<CircleCollider2D>();
			bodyPartColliders[i].collider.radius = bodyPartColliders[i].radius;
			bodyPartColliders[i].collider.offset = Vector2.zero;
		}

		sfxUnderWater = Sfx.Create("Sounds/UnderWater");
		sfxUnderWater.Play(0, true);

		sfxSplash = Sfx.Create(new AudioClip[]
		{
			Resources.Load<AudioClip>("Sounds/WaterSplash"),
			Resources.Load<AudioClip>("Sounds/WaterSplash2"),
		});
		sfxLeaveWater = Sfx.Create(new AudioClip[]
		{
			Resources.Load<AudioClip>("Sounds/LeaveWater2"),
		});
		sfxDie = Sfx.Create(new AudioClip[]
		{
			Resources.Load<AudioClip>("Sounds/Die1"),
			Resources.Load<AudioClip>("Sounds/Die2"),
			Resources.Load<AudioClip>("Sounds/Die3"),
			Resources.Load<AudioClip>("Sounds/Die4"),
		});
		AudioClip clip = Resources.Load<AudioClip>("Sounds/Explosion");
		// The plain explosion clip fills nine of the ten entries, and the other sound is the
		// tenth.
		sfxExplosion = Sfx.Create(new AudioClip[]
		{
			clip,
			clip,
			clip,
			clip,
			clip,
			clip,
			clip,
			clip,
			clip,
			Resources.Load<AudioClip>("Sounds/FartExplosion"),
		});
		sfxCompleted = Sfx.Create("Sounds/LevelCompleted2");
		sfxStar = Sfx.Create("Sounds/Star");
		sfxScore = Sfx.Create("Sounds/ButtonBlip");

	}

	/// <summary>
	/// Stops the looping underwater sound so it does not outlive the fish.
	/// </summary>
	void OnDestroy()
	{
		if (sfxUnderWater != null)
		{
			sfxUnderWater.Stop();
		}
	}

	/// <summary>
	/// Kept as a field because the tutorial pause shrinks it frame by frame instead of resetting
	/// it.
	/// </summary>
	float deltaTime;

	/// <summary>
	/// Each frame, in order: high-score cue, time scaling, snapshots, gravity and input, charge,
	/// movement and water-line test, particles or death explosion, body chain, mesh, colliders,
	/// then camera. An open options menu stops everything after the snapshots.
	/// </summary>
	void LateUpdate()
	{
		if (AdManager.isViewingRewardedVideo)
		{
			return;
		}
		// Plays once per fish; passedHighscoreLine is never cleared here.
		if (trans.position.x > GameHandler.instance.highscoreLine.transform.position.x && !passedHighscoreLine && !displayFish)
		{
			passedHighscoreLine = true;
			sfxCompleted.pitch = 1.0f + UnityEngine.Random.value * 0.1f;
			sfxCompleted.Play(0.9f);
		}

		// Determine deltaTime
		if (GameHandler.instance.started)
		{
			// After two crossings the tutorial slows time near the point where the player should
			// tap. Each frame deltaTime is multiplied by exp(-2·dt), so it halves about every 0.35
			// s of real time. The timer counts real time, and a tap ends the pause only after more
			// than 0.02 s of it.
			if (tutorialUp && passWaterLineCount >= 2 && !underWater)
			{
				// Stop time
				deltaTime *= Mathf.Exp(-2f * Time.smoothDeltaTime);
				handleTutorialUpTimer += Time.smoothDeltaTime;

				showTutorialDownText = true;
				showTutorialUpText = false;
				HUD.instance.hand.transform.localPosition = new Vector3(0, -3, 10);
				HUD.instance.handTap.transform.localPosition = HUD.instance.hand.transform.localPosition + new Vector3(-0.09f, 0.07f, 0);
				HUD.instance.handTap.color = GameHandler.instance.waterLineColor;

			}else if (tutorialDown && passWaterLineCount >= 2 && underWater)
			{
				// Stop time
				deltaTime *= Mathf.Exp(-2f * Time.smoothDeltaTime);
				handleTutorialDownTimer += Time.smoothDeltaTime;

				showTutorialDownText = false;
				showTutorialUpText = true;
				HUD.instance.hand.transform.localPosition = new Vector3(0, -3, 10);
				HUD.instance.handTap.transform.localPosition = HUD.instance.hand.transform.localPosition + new Vector3(-0.09f, 0.07f, 0);
				HUD.instance.handTap.color = GameHandler.instance.waterLineColor;
			}
			else
			{
				// Use deltaTime
				deltaTime = Time.smoothDeltaTime;

				if (HUD.instance.tutorialTextDown != null)
					HUD.instance.tutorialTextDown.gameObject.SetActive(false);
				if (HUD.instance.tutorialTextUp != null)
					HUD.instance.tutorialTextUp.gameObject.SetActive(false);
			}
		}
		else
		{
			// Use deltaTime
			deltaTime = Time.smoothDeltaTime;
		}

		// Only true once both tutorial steps have been dismissed by a tap.
		passedTutorial = !tutorialUp && !tutorialDown;

		if (takeSnapshot)
		{
			takeSnapshot = false;
			NativeShareIOS.TakeSnapshot();
		}
		// Counts down in game time, so a slowed or paused game also delays this snapshot.
		if (timeUntilSnapShot > 0)
		{
			timeUntilSnapShot -= deltaTime;
			if (timeUntilSnapShot <= 0)
			{
				NativeShareIOS.TakeSnapshot();
			}
		}

		if (OptionsMenu.instance != null)
			return;

		// Above water gravity acts as usual, and below the line it is reversed toward the surface;
		// x speed is then forced constant.
		int direction = underWater ? -1 : 1;
		velocity += Physics2D.gravity * direction * deltaTime;
		velocity.x = speedX;

		// Taps are ignored during game over, the options menu or a purchase in progress.
		if (GameOver.instance == null && OptionsMenu.instance == null && 
			(IAPHandler.instance == null || (IAPHandler.instance != null && !IAPHandler.instance.purchasingProduct)))
		{
			if (!displayFish && Input.GetMouseButtonDown(0))
			{
				// Before the level starts, a tap on a HUD button does not start the level or
				// charge the fish.
				if (GameHandler.instance.started || (!GameHandler.instance.started && !HUD.instance.TestOverlapButtons(Input.mousePosition)))
				{
					charging = true;

					// A tap dismisses each tutorial step only while that step's pause is running.
					if (tutorialUp && handleTutorialUpTimer > 0.02f)
					{
						if (HUD.instance.tutorialTextUp != null)
							HUD.instance.tutorialTextUp.gameObject.SetActive(false);
						if (HUD.instance.handObject != null)
						{
							HUD.instance.hand.transform.localPosition = new Vector3(0, 0, -200);
							HUD.instance.handTap.transform.localPosition = HUD.instance.hand.transform.localPosition + new Vector3(-0.09f, 0.07f, 0);
						}
						tutorialUp = false;
					}
					if (tutorialDown && handleTutorialDownTimer > 0.02f)
					{
						if (HUD.instance.tutorialTextDown != null)
							HUD.instance.tutorialTextDown.gameObject.SetActive(false);
						if (HUD.instance.handObject != null)
						{
							HUD.instance.hand.transform.localPosition = new Vector3(0, 0, -200);
							HUD.instance.handTap.transform.localPosition = HUD.instance.hand.transform.localPosition + new Vector3(-0.09f, 0.07f, 0);
						}
						tutorialDown = false;
					}

					if (!GameHandler.instance.started)
					{
						GameHandler.instance.OnLevelStart();
					}
				}
			}
		}
		// Charging aims at chargeVelocity toward the water line: downward above it, upward below.
		// Each frame closes dt·chargeAcceleration of the gap, for example 1/60·3 = 5%. The charge
		// lasts until the next accepted crossing.
		if (charging)
		{
			float targetVelocity = chargeVelocity * -direction;
			velocity.y += (targetVelocity - velocity.y) * deltaTime * chargeAcceleration;
		}

		// After death the underwater loop fades fast and snaps to zero under 0.02, while the
		// ambience eases to 0.2.
		if (!alive)
		{
			if (sfxUnderWater.volume > 0.02f)
			{
				sfxUnderWater.volume += (0 - sfxUnderWater.volume) * deltaTime * 10;
			}
			else
			{
				sfxUnderWater.volume = 0;
			}

			GameHandler.sfxAmbience.volume += (0.2f - GameHandler.sfxAmbience.volume) * deltaTime * 1;
		}

		if (alive)
		{
			// Position is integrated by hand; the kinematic body does not move the fish.
			trans.position += new Vector3(velocity.x * deltaTime, velocity.y * deltaTime, 0);

			float waterLineY = WaterLine.instance.GetWaterLineAtX(transform.position.x);

			underWater = trans.position.y < waterLineY;

			if (underWater)
			{
				GameHandler.sfxAmbience.volume += (0.04f - GameHandler.sfxAmbience.volume) * deltaTime * 10;
			}
			else
			{
				GameHandler.sfxAmbience.volume += (0.3f - GameHandler.sfxAmbience.volume) * deltaTime * 1;
			}

			if (sfxUnderWater != null)
			{
				if (underWater)
				{
					sfxUnderWater.volume += (0.25f - sfxUnderWater.volume) * deltaTime * 1;
				}
				else if (sfxUnderWater.volume > 0.02f)
				{
					sfxUnderWater.volume += (0 - sfxUnderWater.volume) * deltaTime * 10;
				}
				else
				{
					sfxUnderWater.volume = 0;
				}
			}
			// The sign test on lastVelocityPassWaterLine filters out jitter, so hovering on the
			// line does not count the same crossing again and again.
			if (underWater != lastUnderWater)
			{
				if ((lastVelocityPassWaterLine >= 0 && velocity.y < 0) || (lastVelocityPassWaterLine < 0 && velocity.y > 0))
				{
					lastVelocityPassWaterLine = velocity.y;
					lastUnderWater = underWater;

					OnPassWaterLine();
				}
			}


			// Under water a bubble spawns about every 0.05 s. Above water the timer is reset to a
			// random 0–0.2 after each spawn, so gaps run between 0.1 and 0.3 s.
			particleSpawnTimer += deltaTime;
			if (underWater)
			{
				if (particleSpawnTimer > 0.05f)
				{
					particleSpawnTimer = 0;
					SimpleParticle spawnedParticle = SimpleParticle.Spawn(
					                                                      particleSprite,
					                                                      GameHandler.instance.waterLineColor,
					                                                      new Vector3(bodyParts[headIndex].x, bodyParts[headIndex].y, trans.position.z + (UnityEngine.Random.value < 0.2f ? -0.5f : 0.5f)),
					                                                      2.0f - 0.9f * UnityEngine.Random.value, 
					                                                      0.4f - UnityEngine.Random.value * 0.3f,
					                                                      0.0f,
					                                                      velocity.x - 2.0f + 4.0f * UnityEngine.Random.value, 
					                                                      velocity.y * 0.2f + velocity.y * 0.5f * UnityEngine.Random.value, 
					                                                      -2.0f
					                                                      );
				}
			}
			else
			{
				if (particleSpawnTimer > 0.3f)
				{
					particleSpawnTimer = 0.2f * UnityEngine.Random.value;
					SimpleParticle spawnedParticle = SimpleParticle.Spawn(
					                                                      particleSprite,
					                                                      GameHandler.instance.waterLineColor,
					                                                      new Vector3(bodyParts[headIndex].x, bodyParts[headIndex].y, trans.position.z + 0.5f),
					                                                      2.0f - 0.9f * UnityEngine.Random.value, 
					                                                      0.4f - UnityEngine.Random.value * 0.3f,
					                                                      0.0f,
					                                                      velocity.x - 2.0f + 4.0f * UnityEngine.Random.value, 
					                                                      velocity.y * 0.2f + velocity.y * 0.5f * UnityEngine.Random.value, 
					                                                      -2.0f
					                                                      );
				}
			}
		}
		else
		{
			float oldDeadTimer = deadTimer;
			deadTimer += deltaTime;

			// Comparing the old and new timer makes this block run on exactly one frame.
			if (oldDeadTimer <= 0.6f && deadTimer > 0.6f)
			{
				meshRenderer.enabled = false;

				sfxDie.Stop();
				sfxExplosion.pitch = 0.8f + 0.2f * UnityEngine.Random.value;
				sfxExplosion.Play(0.8f);

				// Needs collisionMine, which OnTriggerEnter2D sets from the obstacle's Mine
				// component.
				collisionMine.Explode();

				for (int i=0; i<bodyPartColliders.Count; i++)
				{
					// Particles leave each collider at evenly spaced angles, j/count·2π. Their
					// speed is ten times the collider radius plus 5 upward; a collider of radius
					// 0.5 with 7 particles throws them 51° apart at speed 5.
					float explodeSpeed = 10 * bodyPartColliders[i].radius;
					for (int j=0; j<bodyPartColliders[i].particleExplosionCount; j++)
					{
						Vector3 pos = new Vector3(bodyParts[bodyPartColliders[i].index].x, bodyParts[bodyPartColliders[i].index].y, trans.position.z);
						float angle = (float)j / bodyPartColliders[i].particleExplosionCount * (Mathf.PI*2);
						// Picks a random colour from this collider's list, so any collider with
						// particles needs at least one colour.
						int colorIndex = (int)(bodyPartColliders[i].particleColors.Count * UnityEngine.Random.value);
						SimpleParticle spawnedParticle = SimpleParticle.Spawn(
						                                                      particleSprite,
						                                                      bodyPartColliders[i].particleColors[colorIndex],
						                                                      pos,
						                                                      1.5f - UnityEngine.Random.value * 1.25f,
						                                                      1.0f - 0.5f * UnityEngine.Random.value,
						                                                      0.0f,
						                                                      Mathf.Cos(angle) * explodeSpeed,
						                                                      Mathf.Sin(angle) * explodeSpeed + 5,
						                                                      -0.2f);
						spawnedParticle.gravity = -11.76f;
					}
				}

				GameHandler.instance.OnLevelFailed();
			}
		}

		// Target toward movement
		BodyPart head = bodyParts[0];
		float angle2 = Mathf.Atan2(velocity.y, velocity.x);
		head.x = trans.position.x + Mathf.Cos(angle2) * segmentLength * headIndex;
		head.y = trans.position.y + Mathf.Sin(angle2) * segmentLength * headIndex;
		head.targetAngle = head.angle = Mathf.Atan2(velocity.y, velocity.x) + Mathf.PI / 2;
		for (int i=0; i<bodyPartsCount; i++)
		{
			bodyParts[i].Update();
		}

		RebuildMesh();

		// Offsets are relative to the transform. offsetY shifts the circle along the segment
		// angle, which is across the body, the same axis RebuildMesh uses for the segment height.
		for (int i=0; i<bodyPartColliders.Count; i++)
		{
			BodyPartCollider bpc = bodyPartColliders[i];
			if (bpc.collider != null)
			{
				bodyPartColliders[i].collider.radius = bodyPartColliders[i].radius;
				bpc.collider.offset = new Vector2(
					(bodyParts[bpc.index].x - trans.position.x) + Mathf.Cos(bodyParts[bpc.index].angle) * bpc.offsetY, 
					(bodyParts[bpc.index].y - trans.position.y) + Mathf.Sin(bodyParts[bpc.index].angle) * bpc.offsetY);
			}
		}

		// Runs last so the camera uses this frame's final position.
		HandleCamera();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (!alive || displayFish)
		{
			return;
		}

		// Assumes every object tagged Obstacle has a Mine component.
		if (collider.tag == "Obstacle")
		{
			alive = false;

			sfxDie.pitch = 0.7f + 0.3f * UnityEngine.Random.value;
			sfxDie.Play(0.7f);

			Globals.deathCount++;

			collisionMine = collider.gameObject.GetComponent<Mine>();
			collisionMine.freeze = true;

			// Steps one more frame of motion so the fish visibly reaches into the obstacle before
			// freezing.
			trans.position += new Vector3(velocity.x * Time.smoothDeltaTime, velocity.y * Time.smoothDeltaTime, 0);

			takeSnapshot = true;
		}
		else if (collider.tag == "Star")
		{
			sfxStar.pitch = 1.0f + 0.2f * UnityEngine.Random.value;
			sfxStar.Play(0.2f + 0.1f * UnityEngine.Random.value);

			Star star = collider.gameObject.GetComponent<Star>();
			star.Explode();

			Globals.stars++;
		}
	}

	/// <summary>
	/// Sets the bounce after a crossing. The speed is clamped to 10 when charging or 8 otherwise,
	/// then raised to at least 4 in the new direction: entering at -2 becomes -4. Before the level
	/// starts it is capped at 7.
	/// </summary>
	void OnPassWaterLine()
	{
		if (GameHandler.instance.started)
		{
			passWaterLineCount++;
		}
		
		if (charging)
		{
			velocity.y = Mathf.Clamp(velocity.y, -chargeBounceMaxVelocity, chargeBounceMaxVelocity);
		}
		else
		{
			velocity.y = Mathf.Clamp(velocity.y, -noChargeBounceMaxVelocity, noChargeBounceMaxVelocity);
		}
		charging = false;

		if (underWater && velocity.y > -4.0f)
		{
			velocity.y = -4.0f;
		}
		else if (!underWater && velocity.y < 4.0f)
		{
			velocity.y = 4.0f;
		}

		// prev rules
		if (!GameHandler.instance.started)
		{
			velocity.y = Mathf.Clamp(velocity.y, -7.0f, 7.0f);
		}

		// Find waterline point to affect
		int index = WaterLine.instance.GetWaterPointIndexAtX(transform.position.x);
		var point = WaterLine.instance.points[index];
		point.velocity.y = velocity.y * splashStrength;
		point.velocity.x = velocity.x * 1;

		if (underWater)
		{
			sfxSplash.pitch = 0.55f + UnityEngine.Random.value * (1.0f - 0.55f);
			sfxSplash.Play(0.25f + 0.1f * UnityEngine.Random.value);

			for (int i=0; i<7; i++)
			{
				SimpleParticle spawnedParticle = SimpleParticle.Spawn(
				                                                      particleSprite,
				                                                      GameHandler.instance.waterLineColor,
				                                                      new Vector3(bodyParts[headIndex].x, bodyParts[headIndex].y, trans.position.z + (UnityEngine.Random.value < 0.5f ? -0.5f : 0.5f)),
				                                                      2.0f - 0.9f * UnityEngine.Random.value, 
				                                                      0.7f - UnityEngine.Random.value * 0.3f,
				                                                      0.0f,
				                                                      velocity.x * 0.4f - 2.0f + 4.0f * UnityEngine.Random.value, 
				                                                      velocity.y * 0.2f + velocity.y * 0.5f * UnityEngine.Random.value, 
				                                                      -2.0f
				                                                      );
				// Positive particle gravity makes the splash droplets drift upward after a dive;
				// leaving the water uses negative gravity so they fall.
				spawnedParticle.gravity = 3;
			}
		}
		else
		{
			sfxLeaveWater.pitch = 0.6f + UnityEngine.Random.value * (0.8f - 0.6f);
			sfxLeaveWater.Play(0.3f + 0.1f * UnityEngine.Random.value);

			for (int i=0; i<7; i++)
			{
				SimpleParticle spawnedParticle = SimpleParticle.Spawn(
				                                                      particleSprite,
				                                                      GameHandler.instance.waterLineColor,
				                                                      new Vector3(bodyParts[headIndex].x, bodyParts[headIndex].y, trans.position.z + (UnityEngine.Random.value < 0.5f ? -0.5f : 0.5f)),
				                                                      2.0f - 0.9f * UnityEngine.Random.value, 
				                                                      0.7f - UnityEngine.Random.value * 0.3f,
				                                                      0.0f,
				                                                      velocity.x * 0.4f - 1.0f + 2.0f * UnityEngine.Random.value, 
				                                                      velocity.y * 0.2f + velocity.y * 0.5f * UnityEngine.Random.value, 
				                                                      -0.1f
				                                                      );
				spawnedParticle.gravity = -4;
			}
		}
	}

	/// <summary>
	/// While playing, the horizontal offset eases toward leftEdgeCameraOffset, or toward 0 once
	/// dead; before the start it is fixed at minus the sprite width divided by 4.3. Vertically
	/// there is a dead zone of ±cameraFollowAtY, and only the excess is followed: with a limit of
	/// 5, y = 7 aims at 2 and y = -6 at -1. That target is eased by dt·2.
	/// </summary>
	void HandleCamera()
	{
		if (GameHandler.instance.started)
		{
			float newX = alive ? leftEdgeCameraOffset : 0;
			currentCamOffsetX = Mathf.Lerp(currentCamOffsetX, newX, Time.smoothDeltaTime * 1.0f);
		}
		else
		{
			currentCamOffsetX = -fishSprite.bounds.size.x / 4.3f;
		}

		float camX = trans.position.x + currentCamOffsetX;
		if (displayFish)
		{
			// The display mode eases the camera toward a point one eighth of the sprite width left
			// of the fish, instead of using the offset.
			camX = mainCamera.transform.position.x + ((transform.position.x - fishSprite.bounds.size.x / 8) - mainCamera.transform.position.x) * Time.smoothDeltaTime * 20;
		}

		float camY = 0;
		float cameraFollowY = cameraFollowAtY;
		if (transform.position.y > cameraFollowY || trans.position.y < -cameraFollowY)
		{
			camY = transform.position.y - (transform.position.y < 0 ? -cameraFollowY : cameraFollowY);
		}
		camY = mainCamera.transform.position.y + (camY - mainCamera.transform.position.y) * Time.smoothDeltaTime * 2.0f;

		mainCamera.transform.position = new Vector3(camX, camY, mainCamera.transform.position.z);
	}

	/// <summary>
	/// Writes two vertices per part, at half the segment height on each side along the part's
	/// angle, relative to the transform. The order (2i, 2i+1) must match InitMesh, because its
	/// triangles, uvs and colours are reused.
	/// </summary>
	void RebuildMesh()
	{
		List<Vector3> vertices = new List<Vector3>();
		for (int i=0; i<bodyPartsCount; i++)
		{
			BodyPart point = bodyParts[i];

			float angle = point.angle;

			float x1 = point.x - trans.position.x + Mathf.Cos(angle) * (-segmentHeight / 2f);
			float y1 = point.y - trans.position.y + Mathf.Sin(angle) * (-segmentHeight / 2f);
			float x2 = point.x - trans.position.x + Mathf.Cos(angle) * (segmentHeight / 2f);
			float y2 = point.y - trans.position.y + Mathf.Sin(angle) * (segmentHeight / 2f);

			vertices.Add(new Vector3(x1, y1, 0));
			vertices.Add(new Vector3(x2, y2, 0));
		}

		mesh.vertices = vertices.ToArray();
	}

	/// <summary>
	/// Builds a strip of pointsCount columns and pointsCount-1 quads at 200 pixels per unit, so
	/// pointsCount must be at least 2. A 400 px wide rect with 20 points gives segments 2/19 ≈
	/// 0.105 units long. U runs right to left, so part 0 at the front shows the right edge of the
	/// sprite.
	/// </summary>
	void InitMesh(Rect textureRect, int pointsCount)
	{
		bodyPartsCount = pointsCount;

		float pixelsToUnits = 200.0f;

		float textureWidth = meshRenderer.material.mainTexture.width;
		float textureHeight = meshRenderer.material.mainTexture.height;

		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color> colors = new List<Color>();

		float startU = textureRect.x / textureWidth;
		float startV = textureRect.y / textureHeight;
		float textureU = textureRect.width / textureWidth;
		float textureV = textureRect.height / textureHeight;

		float segmentUWidth = (textureRect.width / (pointsCount - 1)) / textureWidth;

		// Calculate rect bounds
		Vector2 size = new Vector2(textureRect.width / pixelsToUnits, textureRect.height / pixelsToUnits);
		float segmentLength = size.x / (pointsCount - 1);
		this.segmentHeight = size.y;
		this.segmentLength = segmentLength;

		BodyPart prev = null;

		for (int i=0; i<pointsCount; i++)
		{
			// Equals (headIndex - i)·segmentLength, so parts before headIndex lie ahead of the
			// transform and the rest trail behind it.
			float offsetX = ((float)i - headIndex) * -segmentLength;
			BodyPart part = new BodyPart(
				transform.position.x + offsetX, 
				transform.position.y,
				this,
				i > 0 ? bodyParts[i - 1] : null,
				null);
			if (prev != null)
			{
				prev.backPart = part;
			}
			prev = part;
			bodyParts.Add(part);

			vertices.Add(new Vector3(offsetX, -size.y/2, 0));
			vertices.Add(new Vector3(offsetX, size.y/2, 0));

			uvs.Add(new Vector2(startU + textureU - segmentUWidth * i, startV));
			uvs.Add(new Vector2(startU + textureU - segmentUWidth * i, startV + textureV));

			colors.Add(Color.white);
			colors.Add(Color.white);

			if (i > 0)
			{
				// Quad i joins vertices 2i-2, 2i-1, 2i and 2i+1 as two triangles.
				int indexBase = i * 2;
				triangles.Add(indexBase - 2);
				triangles.Add(indexBase - 1);
				triangles.Add(indexBase);
				
				triangles.Add(indexBase);
				triangles.Add(indexBase - 1);
				triangles.Add(indexBase + 1);
			}
		}

		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.colors = colors.ToArray();
	}

	/// <summary>
	/// Inspector settings for one circle collider on a body part. The collider setter destroys the
	/// collider it replaces.
	/// </summary>
	[System.Serializable]
	public class BodyPartCollider
	{
		public int index;
		public float offsetY;

		private CircleCollider2D _collider;	// Hide
		public CircleCollider2D collider
		{
			get { return _collider; }
			set
			{
				if (_collider != null)
				{
					UnityEngine.Object.Destroy(_collider);
				}
				_collider = value;
			}
		}
		public float radius = 1;
		public int particleExplosionCount = 7;
		public List<Color> particleColors = new List<Color>();
		
		public BodyPartCollider(int index, float radius)
		{
			this.index = index;
			this.radius = radius;
		}
	}

	/// <summary>
	/// One link in the body chain. Its length is fixed from the starting distance to frontPart, and
	/// each Update puts it exactly that far behind its front part.
	/// </summary>
	public class BodyPart
	{
		public Fish parent;
		public float x;
		public float y;
		public BodyPart frontPart;
		public BodyPart backPart;
		private float length;
		public float angle = Mathf.PI / 2; // Facing right
		public float targetAngle = Mathf.PI / 2;
		private Vector2 velocity = new Vector2();
		public float angleLerpSpeed = 80.0f;
		
		public BodyPart(float x, float y, Fish parent, BodyPart frontPart, BodyPart backPart)
		{
			this.parent = parent;
			this.x = x;
			this.y = y;
			this.frontPart = frontPart;
			this.backPart = backPart;
			if (frontPart != null)
			{
				float sx = x - frontPart.x;
				float sy = y - frontPart.y;
				length = Mathf.Sqrt(sx*sx+sy*sy);
			}
		}
		
		public void Update()
		{
			if (frontPart != null)
			{
				// angle - π/2 is the front part's heading, so a negative length places this part
				// directly behind it.
				float newX = frontPart.x + Mathf.Cos(frontPart.angle - Mathf.PI / 2) * -length;
				float newY = frontPart.y + Mathf.Sin(frontPart.angle - Mathf.PI / 2) * -length;
				x += (newX - x);
				y += (newY - y);
			}
			
			// Middle parts aim halfway between the direction to the front and the direction away
			// from the back. The tail aims at its front part, and the head keeps the targetAngle
			// set by Fish.
			if (frontPart != null && backPart != null)
			{
				float frontAngle = Mathf.Atan2(frontPart.y - y, frontPart.x - x) + Mathf.PI / 2;
				float backAngle = Mathf.Atan2(backPart.y - y, backPart.x - x) - Mathf.PI / 2;
				targetAngle = Mathf.LerpAngle(frontAngle * Mathf.Rad2Deg, backAngle * Mathf.Rad2Deg, 0.5f) * Mathf.Deg2Rad;
			}
			else if (frontPart != null)
			{
				targetAngle = Mathf.Atan2(frontPart.y - y, frontPart.x - x) + Mathf.PI / 2;
			}
			
			// LerpAngle clamps its factor to 1. At 60 fps, 1/60·80 ≈ 1.33 snaps straight to the
			// target, while at 120 fps 0.67 closes two thirds of the gap.
			angle = Mathf.LerpAngle(angle * Mathf.Rad2Deg, targetAngle * Mathf.Rad2Deg, (Time.smoothDeltaTime) * angleLerpSpeed) * Mathf.Deg2Rad;
		}
	}
}
