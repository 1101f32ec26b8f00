/*
 * Two coroutine test runs drive a spawned Cyber Psycho on the moon whose name contains "Vow" and
 * record how it behaves. Both runs share the same setup: block input, leave the terminal, change
 * level when such a moon exists, clear the weather, pull the lever, wait for landing, turn off
 * local death, stand the player near an outside node and spawn the enemy farther out. ChaseOnly
 * photographs the suit front and back, then follows one sprint through a single hit and the
 * retreat after it, tracking speed, fear and the screen filter. StalkOnly wounds the enemy once,
 * then samples it every 0.2 s for 85 s while a fixed script decides when the player looks at it.
 * Results go out through Note, images through Shot, and counters are read from static fields of
 * PsychoLook.
 */
using System;
using System.Collections;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
namespace ChromeCompany
{
	internal partial class AutoTest : MonoBehaviour
	{
		/// <summary>
		/// Chase scenario. The setup up to the spawn is repeated line for line in StalkOnly, so a
		/// change to one usually belongs in both.
		/// </summary>
		private IEnumerator ChaseOnly(Rig rig, PlayerControllerB player)
		{
			Rig.IgnoreInput = true;
			Terminal terminal = FindObjectOfType<Terminal>();
			// The terminal is quit only when the player is actually in its menu; after this the
			// player is moved and turned directly by the script.
			if (player.inTerminalMenu && terminal != null)
			{
				terminal.QuitTerminal(true);
			}
			yield return new WaitForSecondsRealtime(2f);
			// Takes the first level whose planet name contains "Vow" in any letter case. If none
			// matches, the current level is kept and the 4 s wait is skipped.
			SelectableLevel vow = StartOfRound.Instance.levels.FirstOrDefault(x => x != null && x.PlanetName != null && x.PlanetName.IndexOf("Vow", StringComparison.OrdinalIgnoreCase) >= 0);
			if (vow != null)
			{
				StartOfRound.Instance.ChangeLevelServerRpc(vow.levelID, terminal.groupCredits);
				yield return new WaitForSecondsRealtime(4f);
			}
			if (StartOfRound.Instance.currentLevel != null)
			{
				StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
			}
			StartMatchLever lever = FindObjectOfType<StartMatchLever>();
			lever.StartGame();
			// Polls once per real second. waited passes 120 on the 121st poll, and the run is then
			// noted as a landing failure and ends.
			float waited = 0f;
			while (!StartOfRound.Instance.shipHasLanded)
			{
				yield return new WaitForSecondsRealtime(1f);
				waited += 1f;
				if (waited > 120f)
				{
					Note("FAIL landing", "never landed");
					yield break;
				}
			}
			yield return new WaitForSecondsRealtime(4f);
			// Local death is switched off, so the player can stand close to the sprint and the hit
			// without the round ending.
			StartOfRound.Instance.allowLocalPlayerDeath = false;
			GameObject[] nodes = (from x in RoundManager.Instance.outsideAINodes
				where x != null
				select x).ToArray();
			Vector3 ship = player.transform.position;
			// Picks the node whose distance from the ship is closest to 25 m. For example, nodes
			// at 10 m and 32 m score 15 and 7, so the 32 m node wins. First throws if the node
			// list is empty.
			Vector3 stand = (from x in nodes
				orderby Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f)
				select x).First().transform.position;
			// Samples the NavMesh within 6 m of a point 2 m above the node, and keeps the raw node
			// position on a miss. The 0.6 m lift is added in both cases.
			if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out var nh, 6f, -1))
			{
				stand = nh.position;
			}
			stand += Vector3.up * 0.6f;
			player.TeleportPlayer(stand, false, 0f, false, true);
			yield return new WaitForSecondsRealtime(1.5f);
			Note("chase.player", "standing at " + player.transform.position.ToString("0.0") + " (ground point " + stand.ToString("0.0") + "), on the ground " + player.thisController.isGrounded);
			// Uses the same nearest-to-a-distance rule, this time aiming for 40 m from the
			// standing spot.
			CyberPsycho.HostSpawn((from x in nodes
				orderby Mathf.Abs(Vector3.Distance(x.transform.position, stand) - 40f)
				select x).First().transform.position);
			yield return new WaitForSecondsRealtime(2f);
			// The last MaskedPlayerEnemy in the spawned list is taken as the new one. If it, or
			// its PsychoLook, is absent, the run notes CyberPsycho.LastSpawn and stops.
			MaskedPlayerEnemy psycho = RoundManager.Instance.SpawnedEnemies.OfType<MaskedPlayerEnemy>().LastOrDefault();
			PsychoLook look = ((psycho != null) ? psycho.GetComponent<PsychoLook>() : null);
			if (look == null)
			{
				Note("FAIL chase", "no Cyber Psycho: " + CyberPsycho.LastSpawn);
				yield break;
			}
			// Disables the look component and stops the agent so the enemy holds still while the
			// two suit photos are framed.
			look.enabled = false;
			psycho.agent.isStopped = true;
			psycho.agent.velocity = Vector3.zero;
			for (int side = 0; side < 2; side++)
			{
				// On side 0 the player stands 2.3 m along the enemy's forward vector; on side 1
				// the player stands 2.3 m behind it. Both positions are raised 0.3 m.
				Vector3 to = psycho.transform.forward * ((side == 0) ? 2.3f : (-2.3f));
				player.TeleportPlayer(psycho.transform.position + to + Vector3.up * 0.3f, false, 0f, false, true);
				// For 20 frames, velocity is zeroed again and the player is turned horizontally
				// toward the enemy. The 0.01 squared-length check (0.1 m) keeps LookRotation from
				// getting a zero vector.
				for (int i = 0; i < 20; i++)
				{
					psycho.agent.velocity = Vector3.zero;
					Vector3 toward = psycho.transform.position - player.transform.position;
					toward.y = 0f;
					if (toward.sqrMagnitude > 0.01f)
					{
						player.transform.rotation = Quaternion.LookRotation(toward);
					}
					yield return null;
				}
				yield return Shot((side == 0) ? "psycho_suit_front" : "psycho_suit_back");
			}
			// Hands control back to the enemy and returns the player to the standing spot before
			// the timed watch begins.
			psycho.agent.isStopped = false;
			look.enabled = true;
			player.TeleportPlayer(stand, false, 0f, false, true);
			yield return new WaitForSecondsRealtime(1f);
			PsychoRow sheet = Psycho.CyberPsycho;
			Note("chase.sheet", "walk " + sheet.stalkWalk.ToString() + ", run " + sheet.stalkRun.ToString() + ", sprint " + sheet.sprintTimes + "x, first run after " + sheet.sprintAfter.ToString() + " s, heartbeat volume " + sheet.heartVolume.ToString() + ", fear starts at " + sheet.chaseFearStart.ToString());
			// Every value of -1 means the event has not happened yet. Later checks test for >= 0
			// before using the value.
			float t0 = Time.time;
			float nextNote = 0f;
			float nextTip = 0f;
			float peakWalk = 0f;
			float peakRun = 0f;
			float peakSprint = 0f;
			float biggestJump = 0f;
			float speed = 0f;
			float lastSpeed = 0f;
			Vector3 last = psycho.transform.position;
			float creepSeenAt = -1f;
			float lookUntil = -1f;
			float sprintAt = -1f;
			float hitAt = -1f;
			float endedAt = -1f;
			float fearAtStart = -1f;
			float fearPeak = 0f;
			float filterPeak = 0f;
			float dAtHit = 0f;
			float dAfter = 0f;
			bool wasSprinting = false;
			bool hit = false;
			bool shotRun = false;
			bool runAnimSeen = false;
			bool runAnimWhileWalking = false;
			int caughtBefore = PsychoLook.CaughtCreeping;
			// Watches for at most 120 s of game time. The loop also breaks 9 s after a sprint
			// ends.
			while (Time.time - t0 < 120f)
			{
				yield return null;
				float delta = Time.deltaTime;
				// Frames with no elapsed time, such as while paused, are skipped so that the speed
				// division below never divides by zero.
				if (delta <= 0f)
				{
					continue;
				}
				float t = Time.time - t0;
				// Speed is the enemy's displacement this frame over the frame time; for example,
				// 0.1 m in 0.02 s gives 5 m/s. biggestJump keeps the largest change in speed
				// between consecutive frames.
				speed = Vector3.Distance(psycho.transform.position, last) / delta;
				last = psycho.transform.position;
				biggestJump = Mathf.Max(biggestJump, Mathf.Abs(speed - lastSpeed));
				lastSpeed = speed;
				float d = Vector3.Distance(psycho.transform.position, player.transform.position);
				bool anim = psycho.creatureAnimator != null && psycho.creatureAnimator.GetBool("Running");
				float fear = StartOfRound.Instance.fearLevel;
				float filter = ((HUDManager.Instance.insanityScreenFilter != null) ? HUDManager.Instance.insanityScreenFilter.weight : (-1f));
				// Each frame falls into exactly one bucket: sprinting, running when speed is above
				// sheet.runAnimAbove, or walking otherwise. The Running animation counts as a
				// fault-like case only while Pace is under 70% of that threshold.
				if (look.Sprinting)
				{
					peakSprint = Mathf.Max(peakSprint, speed);
					if (anim)
					{
						runAnimSeen = true;
					}
					fearPeak = Mathf.Max(fearPeak, fear);
					filterPeak = Mathf.Max(filterPeak, filter);
				}
				else if (speed > sheet.runAnimAbove)
				{
					peakRun = Mathf.Max(peakRun, speed);
				}
				else
				{
					peakWalk = Mathf.Max(peakWalk, speed);
					if (anim && look.Pace < sheet.runAnimAbove * 0.7f)
					{
						runAnimWhileWalking = true;
					}
				}
				// Creeping is flagged the first time CreepInfo reads "creeping closer" or Crept is
				// positive. Half a second later the player turns to look for 5 s. Because
				// lookUntil then stays set, this happens only once.
				if ((look.CreepInfo == "creeping closer" || PsychoLook.Crept > 0) && creepSeenAt < 0f && lookUntil < 0f)
				{
					creepSeenAt = t;
				}
				if (creepSeenAt >= 0f && lookUntil < 0f && t - creepSeenAt > 0.5f)
				{
					lookUntil = t + 5f;
					Note("chase.creep_caught", "it was creeping closer at " + t.ToString("0.0") + " s, " + d.ToString("0") + " m away; the player turns to look");
				}
				// The player faces the enemy for the first 15 s, during the 5 s look window,
				// during the sprint and for the rest of the run after it; at all other times the
				// player's back is turned.
				bool watching = t < 15f || (lookUntil >= 0f && t < lookUntil) || look.Sprinting || endedAt >= 0f;
				Vector3 toward = psycho.transform.position - player.transform.position;
				toward.y = 0f;
				if (toward.sqrMagnitude > 0.01f)
				{
					player.transform.rotation = Quaternion.LookRotation(watching ? toward : (-toward));
				}
				// Rising edge of the sprint. The start time and the fear level on that frame are
				// recorded here.
				if (look.Sprinting && !wasSprinting)
				{
					sprintAt = t;
					fearAtStart = fear;
					Note("chase.sprint_begins", "at " + t.ToString("0.0") + " s, " + d.ToString("0") + " m away, " + look.HuntInfo + "; fear level this frame " + fear.ToString("0.00") + ", screen filter " + filter.ToString("0.00") + ", quarry id " + look.QuarryId + " (player is " + player.playerClientId + ")");
				}
				// If fear was below 0.01 when the sprint began, it is read again on every frame
				// after 0.15 s until it reaches 0.01. This lets fear that starts a little late
				// still be reported.
				if (look.Sprinting && sprintAt >= 0f && t - sprintAt > 0.15f && fearAtStart >= 0f && fearAtStart < 0.01f)
				{
					fearAtStart = fear;
				}
				// A single screenshot is taken 0.45 s into the sprint. The loop waits for Shot to
				// finish before the next frame.
				if (look.Sprinting && !shotRun && t - sprintAt > 0.45f)
				{
					shotRun = true;
					Note("chase.sprint_mid", "0.45 s in: moving " + speed.ToString("0.0") + " m/s, running animation " + anim + ", fear " + fear.ToString("0.00") + ", screen filter " + filter.ToString("0.00") + ", " + d.ToString("0") + " m away");
					yield return Shot("chase_sprint");
				}
				// Deals one point of damage exactly once, 0.9 s after the sprint began, and
				// records the distance at that moment.
				if (look.Sprinting && !hit && t - sprintAt > 0.9f)
				{
					hit = true;
					hitAt = t;
					dAtHit = d;
					psycho.HitEnemy(1);
					Note("chase.hit", "hit it at " + t.ToString("0.0") + " s, " + d.ToString("0") + " m away, health now " + psycho.enemyHP);
				}
				// Falling edge of the sprint. wasSprinting is updated only after both edge checks,
				// so each edge fires on exactly one frame.
				if (!look.Sprinting && wasSprinting)
				{
					endedAt = t;
					Note("chase.sprint_ends", "at " + t.ToString("0.0") + " s (" + (t - sprintAt).ToString("0.00") + " s after it began, " + ((hitAt >= 0f) ? ((t - hitAt).ToString("0.00") + " s after the hit") : "never hit") + "); " + look.CreepInfo + ", " + look.StalkInfo + "; runs broken off by damage " + PsychoLook.HurtRetreats);
				}
				wasSprinting = look.Sprinting;
				// Once the sprint has ended, dAfter keeps the farthest distance the enemy reaches
				// from the player.
				if (endedAt >= 0f)
				{
					dAfter = Mathf.Max(dAfter, d);
				}
				// Notes are written every second during and after the sprint and every 4 s
				// otherwise. Each key carries the elapsed second in three digits, for example
				// chase.at_012s.
				if (t >= nextNote)
				{
					nextNote = t + ((look.Sprinting || endedAt >= 0f) ? 1f : 4f);
					Note("chase.at_" + t.ToString("000") + "s", ((!look.Sprinting) ? look.CreepInfo : "SPRINT") + ", " + d.ToString("0") + " m away, moving " + speed.ToString("0.0") + " m/s, running animation " + anim + ", " + (look.SeenNow ? "seen" : "unseen") + ", player " + (watching ? "looking" : "back turned") + ", fear " + fear.ToString("0.00") + ", filter " + filter.ToString("0.00"));
				}
				if (t >= nextTip)
				{
					nextTip = t + 2.5f;
					HUDManager.Instance.DisplayTip("CYBER PSYCHO - " + (look.Sprinting ? "SPRINT" : look.CreepInfo), d.ToString("0") + " m, " + speed.ToString("0.0") + " m/s. Fear " + fear.ToString("0.00") + ". " + (watching ? "Looking at it." : "Back turned."));
				}
				if (endedAt >= 0f && t > endedAt + 9f)
				{
					break;
				}
			}
			// The target sprint speed is max(4, player.movementSpeed) times sprintTimes; for
			// example, 4.6 × 2 gives 9.2 m/s. The creep count subtracts the CaughtCreeping value
			// recorded before the watch began.
			yield return Shot("chase_after");
			Note("chase.suit", "painted " + PsychoLook.SuitsPainted + " time(s), from " + PsychoLook.LastSuit);
			Note("chase.creeps", "crept nearer unseen " + PsychoLook.Crept + " time(s), caught in the act and sent back " + (PsychoLook.CaughtCreeping - caughtBefore));
			Note("chase.fear", "at the start of the run " + fearAtStart.ToString("0.00") + " (wanted " + sheet.chaseFearStart + "), peak " + fearPeak.ToString("0.00") + ", screen filter peak " + filterPeak.ToString("0.00") + "; now fear " + StartOfRound.Instance.fearLevel.ToString("0.00") + ", filter " + ((HUDManager.Instance.insanityScreenFilter != null) ? HUDManager.Instance.insanityScreenFilter.weight.ToString("0.00") : "?"));
			Note("chase.summary", "fastest walking " + peakWalk.ToString("0.0") + " m/s (sheet " + sheet.stalkWalk + "), running to cover " + peakRun.ToString("0.0") + " (sheet " + sheet.stalkRun + "), sprinting " + peakSprint.ToString("0.0") + " (wanted " + (Mathf.Max(4f, player.movementSpeed) * sheet.sprintTimes).ToString("0.0") + "); biggest change of speed in one frame " + biggestJump.ToString("0.0") + " m/s; running animation during the sprint " + runAnimSeen + ", while walking " + runAnimWhileWalking + "; " + dAtHit.ToString("0") + " m away when hit, got to " + dAfter.ToString("0") + " m afterwards; runs " + PsychoLook.Sprints + ", broken off by damage " + PsychoLook.HurtRetreats);
		}

		/// <summary>
		/// Stalk scenario. The setup matches ChaseOnly, but the enemy is never frozen or
		/// photographed for its suit, and the moon name is noted first.
		/// </summary>
		private IEnumerator StalkOnly(Rig rig, PlayerControllerB player)
		{
			Rig.IgnoreInput = true;
			Terminal terminal = FindObjectOfType<Terminal>();
			if (player.inTerminalMenu && terminal != null)
			{
				terminal.QuitTerminal(true);
			}
			yield return new WaitForSecondsRealtime(2f);
			SelectableLevel vow = StartOfRound.Instance.levels.FirstOrDefault(x => x != null && x.PlanetName != null && x.PlanetName.IndexOf("Vow", StringComparison.OrdinalIgnoreCase) >= 0);
			if (vow != null)
			{
				StartOfRound.Instance.ChangeLevelServerRpc(vow.levelID, terminal.groupCredits);
				yield return new WaitForSecondsRealtime(4f);
			}
			if (StartOfRound.Instance.currentLevel != null)
			{
				StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
			}
			Note("stalk.moon", (StartOfRound.Instance.currentLevel != null) ? StartOfRound.Instance.currentLevel.PlanetName : "?");
			StartMatchLever lever = FindObjectOfType<StartMatchLever>();
			lever.StartGame();
			float waited = 0f;
			while (!StartOfRound.Instance.shipHasLanded)
			{
				yield return new WaitForSecondsRealtime(1f);
				waited += 1f;
				if (waited > 120f)
				{
					Note("FAIL landing", "never landed");
					yield break;
				}
			}
			yield return new WaitForSecondsRealtime(4f);
			StartOfRound.Instance.allowLocalPlayerDeath = false;
			GameObject[] nodes = (from x in RoundManager.Instance.outsideAINodes
				where x != null
				select x).ToArray();
			Vector3 ship = player.transform.position;
			Vector3 stand = (from x in nodes
				orderby Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f)
				select x).First().transform.position;
			if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out var nh, 6f, -1))
			{
				stand = nh.position;
			}
			stand += Vector3.up * 0.6f;
			player.TeleportPlayer(stand, false, 0f, false, true);
			yield return new WaitForSecondsRealtime(1f);
			CyberPsycho.HostSpawn((from x in nodes
				orderby Mathf.Abs(Vector3.Distance(x.transform.position, stand) - 40f)
				select x).First().transform.position);
			yield return new WaitForSecondsRealtime(2f);
			MaskedPlayerEnemy psycho = RoundManager.Instance.SpawnedEnemies.OfType<MaskedPlayerEnemy>().LastOrDefault();
			PsychoLook look = ((psycho != null) ? psycho.GetComponent<PsychoLook>() : null);
			if (look == null)
			{
				Note("FAIL stalk", "no Cyber Psycho: " + CyberPsycho.LastSpawn);
				yield break;
			}
			// The enemy takes one point of damage before any measurement, and the health left
			// afterwards goes into the stalk.start note.
			psycho.HitEnemy(1);
			Note("stalk.start", "psycho " + Vector3.Distance(psycho.transform.position, player.transform.position).ToString("0") + " m away, health " + psycho.enemyHP + "; sheet: keeps " + Psycho.CyberPsycho.stalkMin + "-" + Psycho.CyberPsycho.stalkMax + " m, peeks after " + Psycho.CyberPsycho.peekAfter + " s hidden; " + nodes.Length + " outside points to choose from");
			Transform cam = player.gameplayCamera.transform;
			float t0 = Time.time;
			float nextNote = 0f;
			float nextTip = 0f;
			float seenTime = 0f;
			float inBand = 0f;
			float total = 0f;
			float minD = 999f;
			float maxD = 0f;
			Vector3 last = psycho.transform.position;
			float lastAt = Time.time;
			float speed = 0f;
			string wasPeek = "";
			int shots = 0;
			int peeksA = 0;
			int caughtA = 0;
			float faceSum = 0f;
			float faceWorst = 0f;
			int faceN = 0;
			// Samples run for 85 s at 0.2 s of game time apiece, using scaled WaitForSeconds
			// rather than the realtime waits of the setup.
			while (Time.time - t0 < 85f)
			{
				yield return new WaitForSeconds(0.2f);
				float t = Time.time - t0;
				// The player looks toward the enemy for the first 45 s and again from 50 s to 54
				// s; outside those spans the player's back is turned.
				bool watching = t < 45f || (t > 50f && t < 54f);
				Vector3 toward = psycho.transform.position - player.transform.position;
				toward.y = 0f;
				if (toward.sqrMagnitude > 0.01f)
				{
					player.transform.rotation = Quaternion.LookRotation(watching ? toward : (-toward));
				}
				// Speed is divided by the time actually elapsed since the last sample. Gaps can be
				// longer than 0.2 s when a screenshot or an extra frame was yielded.
				float elapsed = Time.time - lastAt;
				if (elapsed > 0f)
				{
					speed = Vector3.Distance(psycho.transform.position, last) / elapsed;
				}
				last = psycho.transform.position;
				lastAt = Time.time;
				float d = Vector3.Distance(psycho.transform.position, player.transform.position);
				// Line of sight counts as clear when no collider in the game's combined mask lies
				// between the camera and a point 1.6 m above the enemy's origin; triggers are
				// ignored.
				bool los = !Physics.Linecast(cam.position, psycho.transform.position + Vector3.up * 1.6f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
				Vector3 toPlayer = player.transform.position - psycho.transform.position;
				toPlayer.y = 0f;
				// Facing is the angle between the enemy's forward vector and the flat direction to
				// the player, where 0 means facing them. The worst case ignores the first 3 s.
				float off = Vector3.Angle(psycho.transform.forward, toPlayer);
				faceSum += off;
				faceN++;
				faceWorst = Mathf.Max(faceWorst, (t > 3f) ? off : 0f);
				// Time-weighted statistics start after 12 s. The band runs from stalkMin × 0.8 to
				// stalkMax × 1.25, so a sheet range of 20 to 40 m accepts 16 to 50 m.
				if (t > 12f)
				{
					total += elapsed;
					if (look.SeenNow)
					{
						seenTime += elapsed;
					}
					if (d >= Psycho.CyberPsycho.stalkMin * 0.8f && d <= Psycho.CyberPsycho.stalkMax * 1.25f)
					{
						inBand += elapsed;
					}
					minD = Mathf.Min(minD, d);
					maxD = Mathf.Max(maxD, d);
				}
				// Every change in PeekInfo is noted. At most three photos are taken when it
				// becomes "watching the player", and the player is turned toward the enemy for one
				// frame first if their back was turned.
				if (look.PeekInfo != wasPeek)
				{
					Note("stalk.peek_at_" + t.ToString("00.0") + "s", look.PeekInfo + " (player " + (watching ? "looking its way" : "back turned") + "), " + d.ToString("0") + " m away, clear line between them " + los);
					if (look.PeekInfo == "watching the player" && shots < 3)
					{
						if (!watching)
						{
							player.transform.rotation = Quaternion.LookRotation(toward);
							yield return null;
						}
						yield return Shot("stalk_peek_" + shots++);
					}
					wasPeek = look.PeekInfo;
				}
				// Peek counters are snapshotted in the sample that falls within 0.15 s of 45 s,
				// where the looking phase ends. If no sample lands in that window, both snapshots
				// stay 0 and every peek counts as back-turned.
				if (Mathf.Abs(t - 45f) < 0.15f)
				{
					peeksA = PsychoLook.Peeks;
					caughtA = PsychoLook.Caught;
				}
				// Notes are written every 3 s and HUD tips shown every 2.5 s, each on its own
				// clock.
				if (t >= nextNote)
				{
					nextNote = t + 3f;
					Note("stalk.at_" + t.ToString("00") + "s", d.ToString("0") + " m away, moving " + speed.ToString("0.0") + " m/s, " + look.CreepInfo + ", " + look.StalkInfo + ", " + look.PeekInfo + ", clear line between them " + los + ", player " + (watching ? "looking its way" : "back turned"));
				}
				if (t >= nextTip)
				{
					nextTip = t + 2.5f;
					HUDManager.Instance.DisplayTip("CYBER PSYCHO - " + look.PeekInfo, d.ToString("0") + " m away, " + speed.ToString("0.0") + " m/s. " + (look.SeenNow ? "It knows it is seen." : "It thinks it is hidden.") + (watching ? " You are looking its way." : " Your back is turned."));
				}
			}
			// Lists the Masked enemy's audio clips as index=name pairs, with "none" for an empty
			// slot.
			Note("stalk.giggles", PsychoLook.Giggles + " in " + "85" + " s, clip \"" + PsychoLook.LastGiggle + "\"; the Masked's sounds: " + string.Join(", ", psycho.enemyType.audioClips.Select((AudioClip c, int i) => i + "=" + ((c != null) ? c.name : "none")).ToArray()));
			Note("stalk.facing", "turned away from the player by " + ((faceN > 0) ? (faceSum / (float)faceN).ToString("0") : "?") + " degrees on average, " + faceWorst.ToString("0") + " at worst (0 = facing them)");
			Note("stalk.creeps", "crept nearer unseen " + PsychoLook.Crept + " time(s), caught in the act and sent back " + PsychoLook.CaughtCreeping + " time(s)");
			Note("stalk.picks", "chose a spot " + PsychoLook.Picks + " time(s) in " + "85" + " s; stopped dead on going out of sight " + PsychoLook.Freezes + " time(s)");
			// Percentages cover only the time after 12 s and show "?" when no such time was
			// sampled. Peeks and duck-backs are split at the 45 s snapshot.
			Note("stalk.summary", "after settling: seen by the player " + ((total > 0f) ? (seenTime / total * 100f).ToString("0") : "?") + "% of the time, inside the distance band " + ((total > 0f) ? (inBand / total * 100f).ToString("0") : "?") + "% (closest " + minD.ToString("0") + " m, farthest " + maxD.ToString("0") + " m); peeks while watched " + peeksA + " (ducked back " + caughtA + "), peeks with back turned " + (PsychoLook.Peeks - peeksA) + " (ducked back " + (PsychoLook.Caught - caughtA) + "); runs started " + PsychoLook.Sprints + " (0 wanted)");
		}
	}
}
