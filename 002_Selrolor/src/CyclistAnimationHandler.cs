/*
 * Drives the visuals of one cyclist. Setup first finds child components under the cyclist's
 * "Container" transform. It then sets jersey shaders, colours and pattern textures, and picks
 * either the full sprite animation or a lightweight outline Animator. Each Update fades the
 * player's trail and switches morale-booster effects; when the GameplayController optimisation
 * flag is set, it also re-evaluates the animation. The clip is chosen once per newly entered tile,
 * from a smoothed road type and a priority chain of booster, time trial, finish, energy, descent
 * and action type, and it is replayed only when its name changes. Frame rate follows forward speed
 * and fast-forward, and Reset restores the per-race animation state without redoing Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using Selrolor.Authentication;


/// <summary>
/// Plain class rather than a MonoBehaviour, so Setup, Update and the other methods run only when
/// called explicitly.
/// </summary>
public class CyclistAnimationHandler {
	

	/// <summary>
	/// Owner passed to the constructor; every state query, tile lookup and transform search goes
	/// through it.
	/// </summary>
	private Cyclist cyclist;

	public CyclistAnimationMain		AnimationMain;
	public CyclistAnimationJersey	AnimationJersey;
	public Renderer					AnimationMainRendererComponent;
	public Renderer					AnimationJerseyRendererComponent;
	public GameObject				SimplifiedCyclistAnimationParent;
	public Animator					SimplifiedCyclistAnimationComponent;
	[HideInInspector]
	public SpriteRenderer			Shadow;
	public GameObject				LeaderIndicator;
	[HideInInspector]
	public SpriteRenderer			EffortIndicator;
	/// <summary>
	/// Holds the jersey shader that SetupCyclistAnimation loaded last; the ghost shader set on the
	/// body is not stored here.
	/// </summary>
	public Shader					Shader;
	public SpriteRenderer 			Trail;
	public SpriteRenderer			TrailForMoraleBooster1;
	public SpriteRenderer			TrailForMoraleBooster2;
	public CyclistPointsAquiredAnimation CyclistPointsAquiredAnimation;
	public Animation				MoraleAnimationSD;
	public ParticleSystem			MoraleAnimationHD;
	public ParticleSystem			EnergySpendingParticleAnimation;

	/// <summary>
	/// Created only for the player's cyclist in SetupReferences and null otherwise, which
	/// SetupCyclistAnimation checks before tinting.
	/// </summary>
	private List<SpriteRenderer>	playerCyclistGlowList;

	/// <summary>
	/// UpdateAnimation copies CurrentTileType here before recomputing it, so the branches that
	/// "keep the previous type" leave the smoothed type unchanged.
	/// </summary>
	private MapRoadType 	PreviousTileType;
	/// <summary>
	/// Road type that drives the animation choice; it is smoothed over several tiles rather than
	/// read straight off the current tile.
	/// </summary>
	private MapRoadType 	CurrentTileType;
	/// <summary>
	/// Counts down by scaled frame time in UpdateTrail; once it is at or below TRAIL_ALPHA it is
	/// used directly as the trail's alpha.
	/// </summary>
	private float 			TrailShowTimer;
	private const float 	TRAIL_ALPHA = 0.75f;
	/// <summary>
	/// Tile at which UpdateAnimation last ran its per-tile block; the block runs again only when
	/// the cyclist's current tile differs from this value.
	/// </summary>
	private int 			PreviousTileForAnimation;
	private string 			CurrentAnimation = "common_biker";
	private int 			AnimationFramerate = 10;
	/// <summary>
	/// Remembers the last pause state, so UpdateAnimation calls PauseAnimation only when the frame
	/// rate crosses zero, not on every frame.
	/// </summary>
	private bool			isAnimationPaused;
	/// <summary>
	/// True for a head-to-head multiplayer opponent that is neither the player's cyclist nor on the
	/// rival team; such cyclists get ghost shaders and no trail or morale effects.
	/// </summary>
	private bool 			isNotImportantHeadToHeadRival;
	private float			optimizationTimer;

	public CyclistAnimationHandler(Cyclist _cyclist) {
		
		cyclist = _cyclist;
	}



	public void Setup() {


		// This flag must be computed before the calls below, because SetupReferences and
		// SetupCyclistAnimation branch on it; SetupReferences must run next, since the later steps
		// use the components it finds.
		isNotImportantHeadToHeadRival = GameplayController.Instance.IsMultiplayer && Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode && !cyclist.IsPlayerCyclist && !cyclist.Team.Data.IsHeadToHeadRival;
		SetupReferences();
		SetupCyclistAnimation();
		SetupSimplifiedCyclistAnimation();
		// Under performance optimisation only the player's cyclist keeps a shadow here, though
		// UpdateAnimation sets shadow visibility again on each of its calls.
		Shadow.gameObject.SetActive(!Controller.Instance.ShouldOptimizePerformance || cyclist.IsPlayerCyclist);


		string name = GameplayController.Instance.IsMultiplayer && !Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode ? (cyclist.Data.IsLeader() ? "1. " : string.Empty) + cyclist.Team.Data.MultiplayerOpponentName : cyclist.Data.StaticData.Name;

		if (cyclist.IsPlayerCyclist) {
			// The leader indicator appears only under the player's cyclist that the game camera is
			// following.
			LeaderIndicator.SetActive(GameplayController.Instance.GameCamera.CameraFollowedCyclist == cyclist);
		}
	}



	private void SetupReferences() {

		// Every path below must exist in the hierarchy: Transform.Find returns null for a missing
		// child, and the chained Find or GetComponent call then throws.
		Transform container = cyclist.transform.Find("Container");
		AnimationMain = container.Find("Animation").Find("Main").GetComponent<CyclistAnimationMain>();
		AnimationJersey = container.Find("Animation").Find("Jersey").GetComponent<CyclistAnimationJersey>();
		AnimationMainRendererComponent = AnimationMain.GetComponent<Renderer>();
		AnimationJerseyRendererComponent = AnimationJersey.GetComponent<Renderer>();
		SimplifiedCyclistAnimationParent = container.Find("Animation").Find("Outline").gameObject;
		SimplifiedCyclistAnimationComponent = SimplifiedCyclistAnimationParent.GetComponent<Animator>();
		Shadow = container.Find("Shadow").Find("Sprite").GetComponent<SpriteRenderer>();
		LeaderIndicator = container.Find("Shadow").Find("LeaderIndicator").gameObject;
		EffortIndicator = container.Find("EffortIndicator").Find("Sprite").GetComponent<SpriteRenderer>();
		Transform trail = container.Find("TrailsConteiner").Find("Trail");
		Trail = trail.Find("Sprite0").GetComponent<SpriteRenderer>();
		TrailForMoraleBooster1 = trail.Find("Sprite1").GetComponent<SpriteRenderer>();
		TrailForMoraleBooster2 = trail.Find("Sprite2").GetComponent<SpriteRenderer>();
		CyclistPointsAquiredAnimation = container.Find("PointsAquiredAnimation").GetComponent<CyclistPointsAquiredAnimation>();
		// The legacy Animation for the low-detail morale effect sits on the trails container
		// itself, while the high-detail effect is a separate particle system.
		MoraleAnimationSD = container.Find("TrailsConteiner").GetComponent<Animation>();
		MoraleAnimationHD = container.Find("MoraleParticles").GetComponent<ParticleSystem>();
		EnergySpendingParticleAnimation = container.Find("EnergySpendingParticleAnimation").GetComponent<ParticleSystem>();

		// Glow sprites are gathered, in child order, for the player's cyclist only and switched
		// on.
		if (cyclist.IsPlayerCyclist) {
			playerCyclistGlowList = new List<SpriteRenderer>();
			Transform glowParent = container.Find("PlayerCyclistGlow");
			for (int i = 0; i < glowParent.childCount; i++) {
				playerCyclistGlowList.Add(glowParent.GetChild(i).GetComponent<SpriteRenderer>());
                playerCyclistGlowList[i].gameObject.SetActive(cyclist.IsPlayerCyclist);
			}
		}

		// Non-player cyclists, ghosts included, lose the trail, both morale effects and the energy
		// particles up front; UpdateTrail never restores them because it acts only on the player's
		// cyclist.
		if (isNotImportantHeadToHeadRival || !cyclist.IsPlayerCyclist) {
			Trail.gameObject.SetActive(false);
			MoraleAnimationHD.Stop();
			MoraleAnimationSD.Stop();
			EnergySpendingParticleAnimation.Stop();
			TrailForMoraleBooster1.gameObject.SetActive(false);
			TrailForMoraleBooster2.gameObject.SetActive(false);
		}
			
	}



	private	void SetupCyclistAnimation() {

		// Material changes happen only when both renderers were found; the clip start and
		// visibility lines at the end of the method run either way.
		if (AnimationMainRendererComponent != null && AnimationJerseyRendererComponent != null) {
			// Head-to-head ghosts get a white special jersey over a grey ghost-shaded body, plus a
			// white shadow.
			if (isNotImportantHeadToHeadRival) {
				// Jersey
				Material jerseyMaterial = AnimationJersey.GetComponent<Renderer>().material;
				jerseyMaterial.shader = Shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
				jerseyMaterial.SetColor("_Color1", new Color(1f, 1f, 1f, 1f));

				// Main
				Material mainMaterial = AnimationMain.GetComponent<Renderer>().material;
				mainMaterial.shader = Resources.Load("Shaders/GhostShader", typeof(Shader)) as Shader;
				mainMaterial.SetColor("_Color1", new Color(0.5f, 0.5f, 0.5f, 1f));

				// Shadow
				Shadow.color = Color.white;

			} else {
				JerseyStaticData jerseyStaticData;

				// Get selected jersey of the team
				jerseyStaticData = cyclist.Data.TeamData != null && cyclist.Data.TeamData.Jersey != null ? cyclist.Data.TeamData.Jersey : null;
				// Without a team jersey, the list entry with JerseyDataId 23 is used; if jersey
				// data stays null, the pattern and colour steps below fall back to pattern 1 and
				// white.
				jerseyStaticData = jerseyStaticData != null ? jerseyStaticData : Singleton<GameDataManager>.Instance.JerseysStaticDataList.Find(j => j.JerseyDataId == 23);

				// Cyclist is in a special jersey
				CompetitionType competitionType = GameplayController.Instance.CompetitionType;
				// Classification jerseys are checked in fixed priority: time, then mountain (needs
				// MountainPoints > 0), additional, then sprint (needs SprintPoints > 0). The first
				// match wins, none apply in the tutorial, and the competition type selects the
				// colour, e.g. (0.94, 0.46, 0.6) under Italy rules, (1, 0, 0) under Vuelta rules,
				// yellow otherwise.
				if (cyclist.Data.IsTimeRankingJerseyWearer && !GameplayController.Instance.IsTutorial) {
					Material jerseyMaterial = AnimationJerseyRendererComponent.material;
					jerseyMaterial.shader = Shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
					jerseyMaterial.SetColor("_Color1", competitionType == CompetitionType.ITALY_RULES_COMPETITION ? new Color(0.94f , 0.46f, 0.6f, 1f) : competitionType == CompetitionType.VUELTA_A_ESPANA_RULES_COMPETITION ? new Color(255.0f / 255.0f, 0, 0) : new Color(1f, 1f, 0f, 1f));
				} else if (cyclist.Data.IsMountainRankingJerseyWearer && !GameplayController.Instance.IsTutorial && cyclist.Data.MountainPoints > 0) {
					Material jerseyMaterial = AnimationJersey.GetComponent<Renderer>().material;
					if (competitionType == CompetitionType.ITALY_RULES_COMPETITION) {
						jerseyMaterial.shader = Shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
						jerseyMaterial.SetColor("_Color1", new Color(0f , 0.17f, 0.47f, 1f));
					} else {
						// Outside Italy rules the mountain jersey keeps its current shader and
						// only swaps the main texture for a polka pattern atlas, the blue one
						// under Vuelta rules.
						jerseyMaterial.mainTexture = Resources.Load(competitionType == CompetitionType.VUELTA_A_ESPANA_RULES_COMPETITION ? "LWF/atlas_pattern_polka_blue" :"LWF/atlas_pattern_polka", typeof(Texture2D)) as Texture2D;
					}
				}else if (cyclist.Data.IsAdditionalRankingJerseyWearer && !GameplayController.Instance.IsTutorial) {
					Material jerseyMaterial = AnimationJersey.GetComponent<Renderer>().material;
					jerseyMaterial.shader = Shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
					jerseyMaterial.SetColor("_Color1", new Color(0.87f, 0.87f, 0.87f, 1f));
				} else if (cyclist.Data.IsSprintRankingJerseyWearer && !GameplayController.Instance.IsTutorial && cyclist.Data.SprintPoints > 0) {
					Material jerseyMaterial = AnimationJersey.GetComponent<Renderer>().material;
					jerseyMaterial.shader = Shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
					jerseyMaterial.SetColor("_Color1", competitionType == CompetitionType.ITALY_RULES_COMPETITION ? new Color(0.78f , 0f, 0.33f, 1f) : new Color(0.24f, 0.82f , 0.30f, 1f));
				} else {
					Material jerseyMaterial = AnimationJersey.GetComponent<Renderer>().material;
					// Regular team jersey: JerseyShader combines a pattern texture with three
					// colours from the jersey data.
					jerseyMaterial.shader = Shader = Resources.Load("Shaders/JerseyShader", typeof(Shader)) as Shader;

					// Use a different jersey if the player cyclist and this cyclist have the same one
					if (!cyclist.IsPlayerCyclist) {
						JerseyStaticData playerJersey;
						Team playerTeam;

						// Get selected jersey of the player team
						playerTeam = GameplayController.Instance.PlayerLeader.Team;
						playerJersey = playerTeam != null && playerTeam.Data != null ? playerTeam.Data.Jersey : null;
						playerJersey = playerJersey != null ? playerJersey : Singleton<GameDataManager>.Instance.JerseysStaticDataList.Find(j => j.JerseyDataId == 23);

						// A clash with the player's jersey is resolved per team. A non-negative
						// substitute id already stored on the Team is reused; otherwise a random
						// jersey with a different id is drawn and saved on the Team, so later
						// team-mates wear the same substitute.
						if (jerseyStaticData.JerseyDataId == playerJersey.JerseyDataId) {
							if (cyclist.Team.DifferentJerseyIngameThanPlayerSelected >= 0) {
								jerseyStaticData = Singleton<GameDataManager>.Instance.JerseysStaticDataList.Find(j => j.JerseyDataId == cyclist.Team.DifferentJerseyIngameThanPlayerSelected);
							} else {
								List<JerseyStaticData> jerseys = Singleton<GameDataManager>.Instance.JerseysStaticDataList.FindAll(j => j.JerseyDataId != playerJersey.JerseyDataId);
								if (jerseys != null && jerseys.Count > 0) {
									jerseyStaticData = jerseys[Random.Range(0, jerseys.Count)];
									cyclist.Team.DifferentJerseyIngameThanPlayerSelected = jerseyStaticData.JerseyDataId;
								}
							}
						}
					}

					// The pattern atlas is found by name from the pattern id, e.g. pattern 4 loads
					// "LWF/atlas_pattern_4"; the three colour reads need at least three
					// JerseyColors entries.
					int jerseyPatternId = jerseyStaticData != null ? jerseyStaticData.JerseyPatternId : 1;
					Texture2D texture = Resources.Load("LWF/atlas_pattern_" + jerseyPatternId, typeof(Texture2D)) as Texture2D;
					jerseyMaterial.SetTexture("_PatternTex", texture);
					jerseyMaterial.SetColor("_Color1", jerseyStaticData != null ? jerseyStaticData.JerseyColors[0] : Color.white);
					jerseyMaterial.SetColor("_Color2", jerseyStaticData != null ? jerseyStaticData.JerseyColors[1] : Color.white);
					jerseyMaterial.SetColor("_Color3", jerseyStaticData != null ? jerseyStaticData.JerseyColors[2] : Color.white);
				}
                // The glow takes JerseyColors[0] of the team jersey resolved above even when a
                // classification jersey was applied, because the special branches never replace
                // jerseyStaticData.
                if (cyclist.IsPlayerCyclist && playerCyclistGlowList != null) {
                    for (int i = 0; i < playerCyclistGlowList.Count; i++) {
                        playerCyclistGlowList[i].color = jerseyStaticData != null ? jerseyStaticData.JerseyColors[0] : Color.white;
                    }
                }
			}
		}

		// CurrentAnimation is not updated here, so in a time trial the first UpdateAnimation still
		// sees "common_biker", picks "special_biker" and plays it again.
		PlayAnimation(GameplayController.Instance.IsTimeTrial ? "special_biker" : "common_biker");
		AnimationJersey.gameObject.SetActive(!Controller.Instance.ShouldOptimizePerformance || cyclist.IsPlayerCyclist);
		AnimationMain.gameObject.SetActive(!Controller.Instance.ShouldOptimizePerformance || cyclist.IsPlayerCyclist);

	}



	private void SetupSimplifiedCyclistAnimation() {

		// Optimised mode runs the outline Animator; otherwise the outline object is hidden.
		if (Controller.Instance.ShouldOptimizePerformance) {
			SimplifiedCyclistAnimationComponent.enabled = true;
			SimplifiedCyclistAnimationComponent.Play("CyclistOutlineAnimation");
		} else {
			SimplifiedCyclistAnimationParent.SetActive(false);
		}
		// Each cyclist gets its own outline speed between 0.8 and 1.2, so the outlines of
		// different cyclists drift apart instead of moving in step.
		SimplifiedCyclistAnimationComponent.speed = Random.Range(0.8f, 1.2f);
		// ShowAnimations makes the full sprites and the outline mutually exclusive, so an
		// optimised player's cyclist still shows full sprites and hides the outline.
		ShowAnimations(!Controller.Instance.ShouldOptimizePerformance || cyclist.IsPlayerCyclist);
	}




	public void Reset() {

		// Only the per-race animation state is restored; isAnimationPaused, the materials and any
		// substitute jersey are left as they were.
		CurrentAnimation = "common_biker";
		PreviousTileType = MapRoadType.FLAT;
		CurrentTileType = MapRoadType.FLAT;
		AnimationFramerate = 10;
		TrailShowTimer = 0f;
		PreviousTileForAnimation = 0;
	}



	public void Update() {

		UpdateTrail();
		// The trail updates on every call, while animation selection waits for the controller's
		// optimisation flag.
		if (GameplayController.Instance.CyclistsAnimationsOptimizationFlag) {
			UpdateAnimation();
			if (AnimationMain != null && AnimationMainRendererComponent != null) {
				// Both sprite animations follow the body renderer's visibility, so the jersey
				// stops advancing whenever the body is off every camera.
				AnimationMain.shouldUpdate = AnimationMainRendererComponent.isVisible;
				AnimationJersey.shouldUpdate = AnimationMainRendererComponent.isVisible;
			}
		}
	}



	private void UpdateAnimation() {

		int currentTile = cyclist.GetCurrentTile();
		bool draftingEffect = cyclist.IsApproachingAGate();

		// Near a gate, the player's cyclist swaps its shadow for the effort indicator coloured
		// from applied force; every other case turns the shadow on, including cyclists whose
		// shadow Setup hid.
		if (draftingEffect && !isNotImportantHeadToHeadRival && cyclist.IsPlayerCyclist) {
			EffortIndicator.gameObject.SetActive(true);
			EffortIndicator.color = GetEffortColor();
			Shadow.gameObject.SetActive(false);
		} else {
			EffortIndicator.gameObject.SetActive(false);
			Shadow.gameObject.SetActive(true);
		}



		// The road type and clip are recomputed once per newly entered tile, not once per frame.
		if (currentTile != PreviousTileForAnimation) {

			// Set current road type
			PreviousTileType = CurrentTileType;
			MapRoadType prevRoadTile = GameplayController.Instance.Map.GetRoadType(currentTile - 1);
			MapRoadType roadTile = GameplayController.Instance.Map.GetRoadType(currentTile);
			MapRoadType nextRoadTile = GameplayController.Instance.Map.GetRoadType(currentTile + 1);
			MapRoadType nextRoadTile2 = GameplayController.Instance.Map.GetRoadType(currentTile + 2);
			MapRoadType nextRoadTile3 = GameplayController.Instance.Map.GetRoadType(currentTile + 3);

			// The type switches at once only when the current tile and the next three agree; on
			// tiles F,F,H,H,H,H the type stays F until the cyclist stands on the first H, whose
			// next three tiles are also H.
			if (roadTile == nextRoadTile && roadTile == nextRoadTile2 && roadTile == nextRoadTile3) {
				CurrentTileType = roadTile;
			} else if (roadTile != prevRoadTile && roadTile != nextRoadTile) {
				CurrentTileType = cyclist.GetCurrentAverageRoadType();
			} else {

				// Mixed terrain keeps the previous type, except that an uphill clip is released
				// once none of the four tiles ascends, and a downhill clip once none descends.
				if (CurrentAnimation == "acceleration_biker_02") {
					if (!MapBuilder.IsTileAscending(roadTile) && !MapBuilder.IsTileAscending(nextRoadTile) && !MapBuilder.IsTileAscending(nextRoadTile2) && !MapBuilder.IsTileAscending(nextRoadTile3)) {
						CurrentTileType = roadTile;
					} else {
						CurrentTileType = PreviousTileType;
					}
				}
				else if (CurrentAnimation == "downhill_biker") {
					if (!MapBuilder.IsTileDescending(roadTile) && !MapBuilder.IsTileDescending(nextRoadTile) && !MapBuilder.IsTileDescending(nextRoadTile2) && !MapBuilder.IsTileDescending(nextRoadTile3)) {
						CurrentTileType = roadTile;
					} else {
						CurrentTileType = PreviousTileType;
					}
				} else {
					CurrentTileType = PreviousTileType;
				}
			}

			// Set Animation
			string newAnimationName = "common_biker";

			// First match wins. Team morale or team trial boosters put the player's cyclist in
			// acceleration_biker_01 ahead of every other case, the time trial pose included.
			if (cyclist.IsPlayerCyclist && (GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_2_TEAM_MORALE) || GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_3_TEAM_TRIAL))) {
				newAnimationName = "acceleration_biker_01";
			} else if (GameplayController.Instance.IsTimeTrial) {
				newAnimationName = "special_biker";
			} else if (!GameplayController.Instance.IsTimeTrial && currentTile >= GameplayController.Instance.Map.LengthInTiles && cyclist.Data == GameplayController.Instance.Cyclists[0].Data) {
				newAnimationName = "finish_pose_biker";
			} else if (!GameplayController.Instance.IsTimeTrial && currentTile > GameplayController.Instance.Map.LengthInTiles - 9 && cyclist.Data == GameplayController.Instance.Cyclists[0].Data && GameplayController.Instance.Cyclists[1].GetCurrentTile() < currentTile - (GameplayController.Instance.Map.LengthInTiles - currentTile) / 3 ) {
				newAnimationName = "finish_pose_biker";
			} else if (cyclist.VirtualEnergy < 100) {
				// uphill sprite
				newAnimationName = "uphill_biker";
			}
			else if (CurrentTileType == MapRoadType.HARD_DESC && cyclist.ForwardVelocity < GameplayController.Instance.Peloton.Velocity) {
				// The descent pose needs a hard descent and a forward speed below the peloton's.
				newAnimationName = "downhill_biker";
			} else {
				// Actions not listed keep "common_biker". Every listed action uses
				// acceleration_biker_02 on ascending terrain; elsewhere pace-sharing actions use
				// faster_biker, sprints and escape attempts acceleration_biker_01, and chases,
				// trains and breakaways fastest_biker.
				switch (cyclist.State.GetActionType()) {
				case CyclistActionType.GROUP_SHARE_EFFORT:
				case CyclistActionType.GROUP_SLIPSTREAM:
				case CyclistActionType.GROUP_MAKE_A_PACELINE:
					newAnimationName = (MapBuilder.IsTileAscending(CurrentTileType)) ? "acceleration_biker_02" : "faster_biker";
					break;
				case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE:
				case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE:
				case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE:
				case CyclistActionType.OFFENSIVE_TRY_ESCAPE:
					newAnimationName = "acceleration_biker_01";
					if (MapBuilder.IsTileAscending(CurrentTileType)) {
						newAnimationName = "acceleration_biker_02";
					}
					break;
				case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD:
				case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE:
				case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM:
				case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM_HELPER:
					newAnimationName = "fastest_biker";
					if (MapBuilder.IsTileAscending(CurrentTileType)) {
						newAnimationName = "acceleration_biker_02";
					}
					break;
				case CyclistActionType.SPRINTING_CREATE_TRAIN:
				case CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER:
				case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN:
				case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER:
				case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON:
				case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER:
					newAnimationName = "fastest_biker";
					if (MapBuilder.IsTileAscending(CurrentTileType)) {
						newAnimationName = "acceleration_biker_02";
					}
					break;
				}
			}

			// The clip restarts only when its name changes, so crossing tiles in the same posture
			// does not reset it.
			if (!newAnimationName.Equals(CurrentAnimation)) {
				CurrentAnimation = newAnimationName;
				PlayAnimation(CurrentAnimation);
			}

			PreviousTileForAnimation = currentTile;

		}

		// Update frame rate
		AnimationFramerate = (int)(cyclist.ForwardVelocity * 0.2f * GameplayController.Instance.GetFastForwardingSpeed());

		// The rate set here is forward velocity times 0.2 times the fast-forward factor,
		// truncated: velocity 40 gives 8 at factor 1 and 16 at factor 2, and any velocity below 5
		// at factor 1 gives 0.
		AnimationMain.SetFrameRate(AnimationFramerate);
		AnimationJersey.SetFrameRate(AnimationFramerate);

		// A rate of zero or below pauses both sprites and the outline Animator; they resume only
		// once the rate turns positive again.
		if (!isAnimationPaused && AnimationFramerate <= 0) {
			PauseAnimation();
		} else if (isAnimationPaused && AnimationFramerate > 0) {
			PauseAnimation(false);
		}

	}



	public void PlayAnimation(string name) {

		// Body and jersey always receive the same clip name, which keeps the two sprite layers in
		// step.
		AnimationMain.PlayCyclistAnimation(name);
		AnimationJersey.PlayCyclistAnimation(name);
	}



	public void PauseAnimation(bool pause = true) {

		// Pausing zeroes both sprite rates and disables the outline Animator; resuming restores
		// the last computed AnimationFramerate, then re-enables and plays the outline clip.
		isAnimationPaused = pause;

		if (pause) {
			AnimationJersey.SetFrameRate(0);
			AnimationMain.SetFrameRate(0);
			SimplifiedCyclistAnimationComponent.enabled = false;
		} else {
			AnimationJersey.SetFrameRate(AnimationFramerate);
			AnimationMain.SetFrameRate(AnimationFramerate);
			SimplifiedCyclistAnimationComponent.enabled = true;
			SimplifiedCyclistAnimationComponent.Play("CyclistOutlineAnimation");
		}
	}



	public void ShowAnimations(bool show) {

		// The outline is always the inverse of the full sprites, and the shadow follows the full
		// sprites.
		AnimationJersey.gameObject.SetActive(show);
		AnimationMain.gameObject.SetActive(show);
		SimplifiedCyclistAnimationParent.SetActive(!show);
		Shadow.gameObject.SetActive(show);

	}



	public void SetIndicatorActive(bool active) {
	}



	public void ChangeTrailColor() {
	}



	private void UpdateTrail() {

		// Trail and morale effects are handled only for the player's cyclist and never for a
		// head-to-head ghost.
		if (!isNotImportantHeadToHeadRival) {
			bool isUsingMoraleBooster = cyclist.IsUsingMoraleBooster();
			bool optimizeEffects = Singleton<Controller>.Instance.ShouldOptimizePerformance;

			if (cyclist.IsPlayerCyclist) {
				if (Trail != null) {
					// Fast-forward speeds up the countdown. At or below TRAIL_ALPHA the timer
					// becomes the alpha, so the trail fades from 0.75 to 0 over 0.75 scaled
					// seconds, and an active morale booster holds the alpha where it is.
					TrailShowTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

					if (TrailShowTimer <= TRAIL_ALPHA && !isUsingMoraleBooster) {
						Trail.color = new Color(Trail.color.r, Trail.color.g, Trail.color.b, TrailShowTimer);
					}

					// The trail turns off when its fade has run out under optimisation, or
					// whenever a booster runs without optimisation, where the high-detail
					// particles play instead.
					if ((TrailShowTimer <= 0 && !isUsingMoraleBooster && optimizeEffects) || (isUsingMoraleBooster && !optimizeEffects)) {
						Trail.gameObject.SetActive(false);
					}

					// Booster trails copy the main trail's colour and show only while it is active
					// and a booster is in use.
					TrailForMoraleBooster1.color = Trail.color;
					TrailForMoraleBooster1.gameObject.SetActive(Trail.gameObject.activeSelf && cyclist.IsUsingMoraleBooster());
					TrailForMoraleBooster2.color = Trail.color;
					TrailForMoraleBooster2.gameObject.SetActive(Trail.gameObject.activeSelf && cyclist.IsUsingMoraleBooster());
				}
				// Optimised mode uses the legacy Animation and high-detail mode the particle
				// system; each branch stops the other effect, and both stop once the cyclist has
				// finished or the booster ends.
				if (optimizeEffects) {
					if (MoraleAnimationHD.isPlaying) {
						MoraleAnimationHD.Stop();
					}
					if (isUsingMoraleBooster && !cyclist.Finished) {
						if (!MoraleAnimationSD.isPlaying) {
							MoraleAnimationSD.Play();
						}
					} else {
						if (MoraleAnimationSD.isPlaying) {
							MoraleAnimationSD.Stop();
						}
					}
				} else {
					if (MoraleAnimationSD.isPlaying) {
						MoraleAnimationSD.Stop();
					}
					if (isUsingMoraleBooster && !cyclist.Finished) {
						if (!MoraleAnimationHD.isPlaying) {
							MoraleAnimationHD.Play();
						}
						// The particles follow the cyclist's tilt; startRotation takes radians, so
						// a z angle of 90 degrees gives -π/2, about -1.571.
						MoraleAnimationHD.startRotation = -cyclist.transform.localEulerAngles.z * Mathf.PI / 180;
					} else {
						if (MoraleAnimationHD.isPlaying) {
							MoraleAnimationHD.Stop();
						}
					}
				}
			}
		}

	}



	public void ShowPointsAquiredAnimation(EtapeGateType type, int points) {
		// Forwards the gate type and points to the component found in SetupReferences.
		CyclistPointsAquiredAnimation.Show(type, points);
	}



	public	bool IsVisible() {

		// True while the body renderer is visible to any camera.
		return AnimationMainRendererComponent.isVisible;
	}


	private Color GetEffortColor() {


		// Applied force is passed as a fraction of 800: a force of 400 gives 0.5.
		return Helpers.GetColorForPercentage(cyclist.ForceCurrentlyBeingApplied / 800.0f, false);
	}
	
	public void ShowSpecialityIcon(bool show = true) {
	}
	
}
