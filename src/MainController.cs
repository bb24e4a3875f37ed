/*
 * Runs the player's train along a chain of subway nodes, each holding a direct and a reverse
 * waypoint list. Start loads the line, lets GameEvents choose the start node and direction (or
 * uses test_start), applies the engine and brake upgrades, and pauses. Each unpaused Update does
 * the following in order: it works out the speed from the throttle and brake sliders, checks for a
 * station stop, moves the player from t1 toward t2, and updates the gauges, sounds and camera. It
 * then hands the frame to GameEvents. When a node's waypoints run out, LastWPInNode steps to the
 * next node and reports station entry, exit and the new node to GameEvents, which answers with Win
 * or Lose.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainController : MonoBehaviour
{

	public static MainController Instance;

	[Header("Test")]
	public bool test;
	public SubwayNode test_start;


	[Header("Main")]
	public MainTrain player;
	public bool revers = false;

	/// <summary>
	/// t1 and t2 are the ends of the current segment. t2 is the target the player moves toward, and
	/// its rotation is the heading.
	/// </summary>
	public Transform t1;
	public Transform t2;
	public Transform subway;

	public GameEvents events;
	public SubwayGenerator generator;

	[Header("Motion")]
	public AnimationCurve spd_plus_delta;
	public AnimationCurve spd_minus_delta;
	/// <summary>
	/// Scale of the speed change on each frame. It is applied once per Update and is not multiplied
	/// by frame time.
	/// </summary>
	public float max_speed_delta = 1f;

	public float brake_forece_multipler = 3f;

	public float move_speed = 1f;
	public  float check_dist = 2f;


	public float max_speed = 60f;

	public float revers_speed_devider = 3f;

	public float max_brake_speed = 80f;

	public float kmh_mul = 1.5f;

	private float target_speed = 0;

	private float brake_speed = 0;

	private bool move_back = false;

	private float prev_move_speed = 0f;




	[Header("UI")]
   public Image cabine;
	public Mesurer tahometre;
	public Mesurer speedometre;
	public SwitchButton revers_direction;

	public Minimap minmap;

	public GameObject win_screen;
	public GameObject lose_screen;
	public GameObject new_line_screen;

	public Text win_reward;
	public Text lose_text;


	public Tutorial tutor;


	public ToggleButton doors_button;



	[Header("Custom")]
	public Light[] lights;
	public Light[] global_light;
	public LayerMask light_on_mask;
	public LayerMask light_off_mask;

	/// <summary>
	/// Index 0 is the cab view. A station camera spot is appended while the train is stopped at a
	/// station and removed when it moves off.
	/// </summary>
	public List<Transform> camera_positions;

	public Camera cam;

	/// <summary>
	/// Index of the waypoint t2 was taken from, in the current node's list for the travel
	/// direction.
	/// </summary>
	private int ind = 0;

	private bool stop_on_station;
	private Station station_now;

	private int cam_pos_id = 0;


	private SubwayNode node;

	private bool lights_on = true;


	public GameObject some_train;

	private bool doors_were_closed_on_this_station = false;

	public string URL;



	[Header("Sound")]
	public SoundController snd_controller;


	public AudioSource brakes_snd;

	public AudioSource train_snd;

	private float calculated_rotate_speed = 0;

	private void Start()
	{
		StaticData.Init ();
	  // Instance must be set before events.Init, which reads MainController.Instance.
	  Instance = this;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		revers_direction.OnClick += ChangeDirection;
		doors_button.OnClick += OpenDoors;

		generator.Load (StaticData.CurrentLine);

		if ( test ) {
		events.Mission = new Mission (string.Empty, string.Empty, 0) { can_ignore_stations = true };

			InitTrain (test_start);


		} else {
			events.Init (subway, generator.DATA.Lines[StaticData.CurrentLine - 1]);


			revers = events.ReversMission;

			node = events.StartNode;
			InitTrain (events.StartNode);
		}

	
	   // Upgrades act as percentages. Example: Engine 20 turns a max speed of 60 into 72.
	   max_speed = max_speed * (1f + StaticData.Upgrades [UpgradeType.Engine].Value / 100f);
	   brake_forece_multipler *= 1f + StaticData.Upgrades [UpgradeType.Brakes].Value / 100f;

     // Time.timeScale stays 0 and Update does nothing until Resume is called.
     Pause ();
		tutor.Init ();

       HideUnusedNodes ();


       MIBEVO_Show.Instance.ShowNow ();
	}

	/// <summary>
	/// Deactivates every child of the subway, then turns back on only the current node and its two
	/// neighbours.
	/// </summary>
	private void HideUnusedNodes()
   {
	
		for (int i = 0; i < subway.childCount; i++) 
		{
		subway.GetChild (i).gameObject.SetActive (false);
      }

	node.gameObject.SetActive (true);
	node.prev.gameObject.SetActive (true);
	node.next.gameObject.SetActive (true);
	}

	private void InitTrain(SubwayNode start_node)
	{
		node = start_node;

		ind = 0;

	    Station st = node.GetComponent<Station> ();

		// A start node that is a station becomes station_now at minimap distance 0. Otherwise, if
		// the next node is a station, its passenger spots are prepared ahead of time.
		if (st != null) 
		{
			station_now = st;
			station_now.InitSpots (!revers, (int)StaticData.Upgrades [UpgradeType.Capacity].Value);
			minmap.AddStation (0f, station_now.name); 
		} else if (NextNode.GetComponent<Station> () != null) 
		{
			st = NextNode.GetComponent<Station> ();
			st.InitSpots (!revers, (int)StaticData.Upgrades [UpgradeType.Capacity].Value);
		}
		
		if (!events.Mission.distance_before_station && station_now != null) 
		{
			snd_controller.EnterStation ();
			var st_tr = station_now.transform;
			var wps = revers ? node.WayPointRevers : node.WayPointDirect;

			// When starting at the station itself, ind moves forward to the first waypoint within
			// 5 units of the stop sign. It stops at Length-2 so that ind+1 stays valid.
			while (ind < wps.Length - 2 && (Vector3.Distance (st_tr.TransformPoint (wps[ind]), station_now.GetStopSign (!revers).transform.position) > 5f)) 
			{
				ind++;
			}
		}

		t1.position = node.transform.TransformPoint (revers ? node.WayPointRevers [ind] : node.WayPointDirect [ind]);

		t2.position = node.transform.TransformPoint (revers ? node.WayPointRevers [ind + 1] : node.WayPointDirect [ind + 1]);

		player.Init (t1, t2);

		SelectNextWP ();

		cam.transform.position = player.transform.position + Vector3.up * player.heigth;
		cam.transform.rotation = player.transform.rotation;
	}


	private void Update()
	{
		if ( pause )
			return;

		CalkulateSpeed ();
		CheckStopOnStation ();
		Motion ();

       Mesurers ();

		DebugMethod ();

		Sounds ();

		CameraUpdate ();

		if (!test) {
			events.OnUpdate ();
		}

	}

	private void CalkulateSpeed()
	{
		// The arrival radius grows with speed. Example: a speed of 60 gives 3, clamped to between
		// 1 and 8.
		check_dist = Mathf.Clamp (move_speed / 20f, 1f, 8f);



		prev_move_speed = move_speed;


		var abs_move_speed = Mathf.Abs (move_speed);

		var targ_speed = Mathf.Clamp ( target_speed - brake_speed, 0f, max_speed);

		float add_brake_speed = 0;

		// When the brake outweighs the throttle, extra slowing is added. Example: throttle 0,
		// brake 80, max_brake_speed 80 and multiplier 3 give (1+1)*3 = 6 per frame.
		if ((target_speed - brake_speed) < 0f) 
			add_brake_speed = ((1f + Mathf.Abs ((target_speed - brake_speed) / max_brake_speed)) * brake_forece_multipler);
		
        

		// Reverse divides both the target and the acceleration by revers_speed_devider.
		if (move_back)
			targ_speed /= revers_speed_devider;

		if (targ_speed > abs_move_speed) {


			float d = SpdPlusDelta;


			if (move_back)
				d /= revers_speed_devider;

			abs_move_speed += d;

		} else
			abs_move_speed = Mathf.Max (0f, abs_move_speed - SpdMinusDelta - add_brake_speed);


		if (move_back)
			abs_move_speed *= -1f;

		// With no throttle, speeds below max_speed_delta snap to zero, so the train comes to a
		// full halt.
		if (targ_speed == 0f && abs_move_speed < max_speed_delta && !move_back)
			abs_move_speed = 0;

		move_speed = abs_move_speed;


      

		// Camera turn rate goes linearly from the minimum at rest to the maximum at max_speed. At
		// half speed it lies halfway.
		calculated_rotate_speed = (player.max_cam_rotation_speed - player.min_cam_rotation_speed) * (move_speed / max_speed) +
			player.min_cam_rotation_speed;
	}

	private void CameraUpdate()
	{
		// Only the cab view follows the track, and not while the train is stopped at a station.
		if (!CameraIsDefault || stop_on_station)
			return;


		if (CameraIsDefault)
			cam.transform.position = camera_positions [0].position;

		// The camera slerps toward t2's heading only when the yaw gap exceeds
		// calculated_rotate_speed degrees.
		if (Mathf.Abs (cam.transform.eulerAngles.y - t2.eulerAngles.y) > calculated_rotate_speed)
			 cam.transform.rotation = Quaternion.Slerp (cam.transform.rotation, t2.rotation, Time.deltaTime * calculated_rotate_speed);
	}

	private void Sounds()
	{
		// The brake sound starts above speed 20 with the brake past 60% and stops below 3 or under
		// 50%. The gap between the two brake levels keeps it from toggling every frame.
		if (move_speed > 20f && brake_speed > max_brake_speed * 0.6f && !brakes_snd.isPlaying) 
		{
			brakes_snd.Play ();
			brakes_snd.volume =  Mathf.Max(move_speed / max_speed, brake_speed / max_brake_speed);
		}

		if (move_speed < 3f || brake_speed < max_brake_speed * 0.5f)
			if (brakes_snd.isPlaying)
				brakes_snd.Stop ();


		if (move_speed < 0.1f) {
			train_snd.volume = 0f;
			return;
		}


		train_snd.volume = 1f;
		// Pitch follows the speed ratio, clamped to 0.6–1.
		train_snd.pitch = Mathf.Clamp (move_speed / max_speed, 0.6f, 1f);
	}

	private void Motion()
	{

		if (move_speed <= 0.1f)
			return;

		var dist = Vector3.Distance (player.transform.position, t2.position);

		// The step is capped at the distance to t2, so the player never overshoots its target.
		player.Move (Mathf.Min(dist, move_speed * Time.deltaTime), t2);

		// Moves on to the next target when the player is within check_dist or t2 is already behind
		// it (local z ≤ 0).
		if (dist < check_dist || player.transform.InverseTransformPoint ( t2.position ).z <= 0f)
			next_target ();
	}

	private void CheckStopOnStation()
	{
		if (node.type != NodeType.Station)
			return;

		// Moving off after a stop ends it: the camera goes back to the cab and the appended
		// station spot is removed.
		if (stop_on_station && move_speed >= 0.1f) 
		{
			stop_on_station = false;
			SwapCamera (0);
			camera_positions.RemoveAt (camera_positions.Count - 1);
			return;
		}
	

		var dist = Vector3.Distance (player.transform.position, station_now.GetStopSign (!revers).transform.position);
		if (dist > station_now.stop_distance_offset) 
		{
			// When the sign is behind the train, this fires on every frame; GameEvents acts only
			// on the first. When the train halts short of the sign, it counts as a missed stop.
			if (player.transform.InverseTransformPoint (station_now.GetStopSign (!revers).transform.position).z < 0f) {
				events.OnSignSkipped (station_now);
			} 
			else if ( move_speed <= 0.1f )
		 	 events.MissStopOnStation();
	
	    }

		if (move_speed >= 0.1f)
			return;

		// A stop within range is registered once, because stop_on_station stays set until the
		// train moves again.
		if (!stop_on_station && dist < station_now.stop_distance_offset) 
		{
			PlayerStopedOnStation ();
		}

	}

	private void PlayerStopedOnStation()
	{
		stop_on_station = true;

		// The station's camera spot is appended and shown at once; CheckStopOnStation removes it
		// on departure.
		camera_positions.Add (station_now.GetCameraSpot (!revers));
		SwapCamera (camera_positions.Count - 1);

		station_now.GetStopSign (!revers).SetActive (false);

		events.OnStopStation (station_now);
	}

	private void DebugMethod()
	{
		Debug.DrawLine (t1.position, t2.position, Color.yellow);

	}


	public  float kmh
	{
		// Example: move_speed 40 with kmh_mul 1.5 reads 60 km/h.
		get { return move_speed * kmh_mul; }
	}

	private bool CameraIsDefault
	{
		get { return cam_pos_id == 0; }
	}


	private void Mesurers()
	{
		

		speedometre.Value = kmh;

		// The tachometer shows this frame's speed gain as a fraction of max_speed_delta. When the
		// train isn't speeding up, it falls by max_speed_delta each frame while above 1.
		if (move_speed > prev_move_speed)
			tahometre.Value = ((move_speed - prev_move_speed) / max_speed_delta) * tahometre.max_value;
		else
			if(tahometre.Value > 1f)
			tahometre.Value -= max_speed_delta;



		if (minmap.Empty) 
		{
			var nn = NextNode;
			// An empty minimap takes the next station once it is within 500 units, always starting
			// it at 500. After that it advances by the distance covered each frame.
			if (nn.type == NodeType.Station && Vector3.Distance(nn.transform.position, player.transform.position) < 500f )
				minmap.AddStation (500f, nn.GetComponent<Station> ().name);

		} else
			minmap.OnTrainMove (move_speed * Time.deltaTime);
	}


	private  float SpdPlusDelta
	{
		get {
			// Curve sampled at the speed ratio, scaled by max_speed_delta and the engine upgrade.
			// Example: a curve value of 0.5, a delta of 1 and Engine 20 give 0.6.
			return spd_plus_delta.Evaluate(Mathf.Abs (move_speed) / max_speed) * max_speed_delta *
				(1f + StaticData.Upgrades [UpgradeType.Engine].Value / 100f);
		}

	}

	private float SpdMinusDelta
	{
		get { return spd_minus_delta.Evaluate(Mathf.Abs (move_speed) / max_speed) * max_speed_delta; }
	}
		



	public void OnPassangerEntered(Passenger man)
	{
		if ( events.Mission.freeride)
			events.AddGold (10);
		
		man.Clear ();
	}

	private IEnumerator StartRandomTrain(SubwayNode node_to_ride)
	{
		// The other train uses the list opposite to the player's direction, so it comes toward the
		// player. It runs at 40 units per second until within 10 units of the end, then is parked
		// at the world origin.
		var start_local_pos = !revers ? node_to_ride.WayPointRevers [0] : node_to_ride.WayPointDirect [0];
		var end_local_pos = !revers ? node_to_ride.WayPointRevers [node_to_ride.WayPointRevers.Length - 1] : node_to_ride.WayPointDirect [node_to_ride.WayPointDirect.Length - 1];

		some_train.transform.SetParent (node_to_ride.transform);
		some_train.transform.localPosition = start_local_pos;
		some_train.transform.localRotation = Quaternion.LookRotation (end_local_pos - some_train.transform.localPosition);

		while (Vector3.Distance (some_train.transform.localPosition, end_local_pos) > 10f) 
		{
			some_train.transform.localPosition = Vector3.MoveTowards (some_train.transform.localPosition, end_local_pos, 40f * Time.deltaTime);
			yield return null;
		}

		some_train.transform.position = Vector3.zero;
		yield break;
	}

	private void next_target()
	{
		t1.position = t2.position;

		SelectNextWP ();
	}

	private void SelectNextWP()
	{
	
		// When ind+1 reaches the list's last index, the node is finished. Example: with 5
		// waypoints, ind 3 gives 4 ≥ 4, so the train moves to the next node.
		if (ind + 1 >= (revers ? (node.WayPointRevers.Length - 1) : (node.WayPointDirect.Length - 1)))
			LastWPInNode ();
		else
			t2.position = node.transform.TransformPoint (revers ? node.WayPointRevers [ind + 1] : node.WayPointDirect [ind + 1]);



		// A target already behind the player is skipped, and the next waypoint is tried
		// recursively.
		if (player.transform.InverseTransformPoint (t2.position).z <= 0f) 
		{
			ind++;
			SelectNextWP ();
			return;
		}

	

		t2.rotation = Quaternion.LookRotation (t2.position - t1.position);



		// The player turns only partway toward the new heading, at the speed-based rate.
		player.transform.rotation = Quaternion.Slerp (player.transform.rotation, t2.rotation, Time.deltaTime * calculated_rotate_speed);


        // ind ends at the waypoint just set as t2.
        ind++;

	}

	private SubwayNode NextNode
	{
		get{ return revers	 ? node.prev : node.next; }
	}

	private SubwayNode PrevNode
	{
		get{ return revers ? node.next : node.prev; }
	}

	private void LastWPInNode()
	{
		// A Finish node flips direction, so NextNode below returns the node the train came from
		// and the train turns back.
		if (node.type == NodeType.Finish)
			revers = !revers;


		node = NextNode;

		// Entering a station node sets it as station_now. Arriving one node past a station leaves
		// that station.
		if (node.type == NodeType.Station) 
		{
			StationReached ();
		} else if (PrevNode.type == NodeType.Station)
			LeaveStation ();

		var next = NextNode;
		if (next.type == NodeType.Station)	
			next.GetComponent<Station> ().InitSpots (!revers, (int)StaticData.Upgrades [UpgradeType.Capacity].Value);
		


		ind = 0;

		// The new node starts with t2 at waypoint 1, while t1 keeps the old node's last point.
		t2.position = node.transform.TransformPoint (revers ? node.WayPointRevers [ind + 1] : node.WayPointDirect [ind + 1]);


		events.OnNextNode (node);
		HideUnusedNodes ();



		if (node.data.log == "5")
			StartCoroutine (StartRandomTrain (node));
	
	}

	private void StationReached()
	{
		station_now = node.GetComponent<Station> ();

		events.OnEnterStation (station_now);

		station_now.GetStopSign (!revers).SetActive (true);
		snd_controller.EnterStation ();
	}

	private void LeaveStation()
	{

		if (station_now == null)
			return;

		var dist = Vector3.Distance (player.transform.position, station_now.GetStopSign (!revers).transform.position);

		// The sign check runs before OnLeaveStation, because that call rearms the flags
		// OnSignSkipped relies on.
		if ((player.transform.InverseTransformPoint (station_now.GetStopSign (!revers).transform.position).z < 0f) && (dist > station_now.stop_distance_offset))
			events.OnSignSkipped (station_now);

		events.OnLeaveStation (station_now);

		doors_were_closed_on_this_station = false;
		station_now = null;


		snd_controller.LeaveStation ();
	}




	public void Win()
	{
		events.achiev_screen.gameObject.SetActive (false);

      	 // In free ride, only the last unlocked line below 8 unlocks a new line. Otherwise Win
      	 // returns without pausing.
      	 if ( events.Mission.freeride)
      	{ 
			if ( StaticData.CurrentLine == StaticData.LastLine && StaticData.LastLine < 8) 
		    {
				new_line_screen.SetActive (true);
			    StaticData.LastLine++;
		    } 
		    else
			 return;

		} else { win_screen.SetActive (true);
			// A normal mission unlocks the next level (up to 10) only when the current level is
			// the last unlocked one, and always pays its reward.
			if (StaticData.CurrentLevel == StaticData.LastLevel && StaticData.LastLevel < 10)
				StaticData.LastLevel++; 

			win_reward.text = events.Mission.reward.ToString ();
			StaticData.gold += events.Mission.reward;
		}
	

		StaticData.Save ();
		MIBEVO_Show.Instance.ShowNow ();
		Pause ();
	}

	public void Lose()
	{
		events.achiev_screen.gameObject.SetActive (false);

		lose_screen.SetActive (true);

		StaticData.Save ();

		MIBEVO_Show.Instance.ShowNow ();
		Pause ();
	}

	private bool pause = false;

	public void Pause()
	{
		pause = true;
		Time.timeScale = 0f;
	}

	public void Resume()
	{
		pause = false;
		Time.timeScale = 1.0f;
	}

	public void Menu()
	{
		// Time.timeScale persists across scene loads, so the game is resumed before loading
		// another scene.
		Resume ();
		StaticData.Save ();
		Application.LoadLevel ("Menu");
	}

	public void Upgrades()
	{
		MenuController.load_upgrade = true;

		Menu ();
	}

	public void Restart()
	{
		Resume ();
		StaticData.Save ();
		Application.LoadLevel ("Game");
	}

	public void NextLevel()
	{
	   if (StaticData.CurrentLevel < 10)
		 StaticData.CurrentLevel++;

		Resume ();
		StaticData.Save ();
		Application.LoadLevel ("Game");
	}



	public void RateUs()
	{
		Application.OpenURL (URL);
	}

	public void OpenDoors(ToggleButton sender)
	{
		// Away from a station stop, a press while the toggle is off closes the doors on both
		// sides, and nothing opens.
		if (station_now == null || !stop_on_station) 
		{
			if (!sender.IsOn) 
			{
				sender.IsOn = false;

				player.CloseDoors ( true );
				player.CloseDoors (false);

				return;
			}
		}

		if (player.DoorsIsAnimating)
			return;
		
		// On a valid press the toggle flips. Opening sends passengers to the train and opens the
		// platform side. Closing waits for the door sound's callback.
		sender.IsOn = !sender.IsOn;

		if (sender.IsOn) 
		{
			snd_controller.OpenDoors ();
			station_now.GoToTrain (!revers, player);

			player.OpenDoors (station_now.platform_at_right);
		} else 
		{
			if (station_now != null)
				station_now.DoorsClosed (!revers);

			System.Action a = delegate () {
				player.CloseDoors ();

				// The first close at each station in free ride calls MIBEVO_Show once.
				if (!doors_were_closed_on_this_station && events.Mission.freeride) 
				{
					MIBEVO_Show.Instance.ShowAt (3f);
					doors_were_closed_on_this_station = true;
				}

			};

			snd_controller.CloseDoors (a);
		}
	}

	public void ChangeSpeed(Slider speed_slider)
	{
		target_speed = speed_slider.value * max_speed;
	}

	public void ChangeBrake(Slider brake_slider)
	{
		brake_speed = brake_slider.value * max_brake_speed;
	}

	public void ChangeDirection(SwitchButton sender)
	{
		// Direction changes only when the train is almost stopped.
		if (Mathf.Abs (move_speed) < 0.1f) 
		{
			move_back = !move_back;
			sender.Switch ();
		}
	}

	public void Lights()
	{
		lights_on = !lights_on;

		for (int i = 0; i < lights.Length; i++)
			lights [i].enabled = lights_on;

		for (int j = 0; j < global_light.Length; j++)
			global_light [j].cullingMask = lights_on ? light_on_mask : light_off_mask;
	}

	/// <summary>
	/// A negative id cycles through the camera spots. Spot 0 shows the cab overlay and puts the
	/// camera back under this object. Other spots parent the camera with zero local offset.
	/// </summary>
	public void SwapCamera(int id = -1)
	{

		if (id < 0) 
		{
			cam_pos_id++;
			if (cam_pos_id >= camera_positions.Count)
				cam_pos_id = 0;

		} else
			cam_pos_id = id;



		
		cabine.enabled = CameraIsDefault;

		if (CameraIsDefault) 
		{
			cam.transform.SetParent (transform);

			cam.transform.position = camera_positions [0].position;
			cam.transform.rotation = camera_positions [0].rotation;

		} else 
		{
			

			cam.transform.SetParent (camera_positions [cam_pos_id]);
			cam.transform.localPosition = Vector3.zero;
			cam.transform.localEulerAngles = Vector3.zero;
		}
	}
}
