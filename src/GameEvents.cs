/*
 * Turns the train progress reported by the controller into mission outcomes, free-ride penalties,
 * coins and achievement popups. Init picks the mission (a saved level, or a free ride from a
 * line's first station to its last), finds the start and finish stations among the subway's
 * children, and sets the start node and direction. The controller then drives it: OnUpdate each
 * frame, OnNextNode on each new node, and OnEnterStation, OnSignSkipped, OnStopStation and
 * OnLeaveStation as it passes a station. The flags not_stoped_at_station_yet and
 * sign_skiped_this_station carry state between these station calls, and OnLeaveStation rearms
 * them.
 */
using UnityEngine;
using System;

public class GameEvents : MonoBehaviour
{

   public Semaphore semaphore;
	public SpeedLimit speed_limit;

	public MoneyIndicator money;
	public Penalty penalty;

	public Timer timer;

	public GameObject some_train;

	public AchievUnlocked achiev_screen;

	public Sprite speed_lover_spr;
	public Sprite careful_driver_spr;
	public Sprite money_maker_spr;
	public Sprite on_target_spr;
	public Sprite station_collector_spr;


	/// <summary>
	/// Highest km/h this run. OnUpdate raises it, and OnStopStation checks it against the mission's
	/// max speed challenge.
	/// </summary>
	private float max_speed_reached = 0;

	//Semaphore
	private float time_to_next_semaphore = 0;
	//------------------------


	//Speed Limit
	private float time_to_next_speed_limit = 0;
	//-------------------

	private Mission mission;
	/// <summary>
	/// True when the finish station comes before the start station in child order, so the ride runs
	/// toward prev nodes.
	/// </summary>
	private bool revers_mission;
	private SubwayNode start_node;

	private Transform subway;

	/// <summary>
	/// Lets OnSignSkipped act once per station, because CheckStopOnStation reports a passed sign on
	/// every frame. Cleared in OnLeaveStation.
	/// </summary>
	public	bool sign_skiped_this_station = false;

	/// <summary>
	/// True until the train stops at the current station. A skip penalty clears it, so the same
	/// station is charged only once.
	/// </summary>
	private bool not_stoped_at_station_yet = true;

	/// <summary>
	/// Set when the train halts outside the stop range. It blocks the On Target count, and entering
	/// a station clears it.
	/// </summary>
	private bool miss_stop_on_station = false;


	/// <summary>
	/// True until the first station is left, so stopping at the start station counts toward no
	/// achievement.
	/// </summary>
	private bool first_node = true;


	private System.Action win_method;

	private System.Action lose_method;



	private MainController MC;


	public void Init(Transform subway, SubwayData.LineInfo line_info = null)
	{
		
		this.subway = subway;

		MC = MainController.Instance;

		win_method = MC.Win;
		lose_method = MC.Lose;

		// A level of zero or below means free ride, and only that case reads line_info, so it must
		// be passed then.
		if (StaticData.CurrentLevel > 0)
			mission = StaticData.GetMission (StaticData.CurrentLevel);
		else
			mission = new Mission (line_info.stations[0], line_info.stations[line_info.stations.Count - 1], 0) { freeride = true, distance_before_station = true };
	  	

		Station st1 = null; 
		Station st2 = null;
		
		// At the finish station, revers_mission is true if the start has not been seen yet.
		// Example: children A, B, C with start C and finish A: at A st1 is still null, so the ride
		// is reversed.
		for (int i = 0; i < subway.childCount; i++)
		{
			Station st = subway.GetChild(i).GetComponent<Station>();

			if (st != null)
			{
				if (st.name == mission.station_finish)
				{
					revers_mission = st1 == null;
					st2 = st;
				}

				if (st.name == mission.station_start)
				{
					st1 = st;
				}
			}

		}


		// If no child matches the start name, st1 stays null and this line throws.
		start_node = st1.GetComponent<SubwayNode>();

		// With distance_before_station the train starts one node before the start station, on the
		// side it arrives from: next when reversed, prev otherwise.
		start_node = mission.distance_before_station ? (revers_mission ? start_node.next : start_node.prev) : start_node;


		if (mission.time_limit_challenge) 
			timer.Init((int)mission.time_limit, lose_method);

		if (mission.freeride)
		   InitFreeRide ();

		// Starting right at the station counts as already stopped there, so leaving it brings no
		// penalty.
		if (!mission.distance_before_station)
			not_stoped_at_station_yet = false;

	}

	/// <summary>
	/// Shows the coin counter and arms the first random events. The integer Random.Range excludes
	/// its upper bound, so the semaphore comes after 70–109 s and the speed limit after 0–69 s.
	/// </summary>
	private void InitFreeRide()
	{
		money.gameObject.SetActive (mission.freeride);
		money.Money = StaticData.gold;

		time_to_next_semaphore = UnityEngine.Random.Range (70, 110);
		time_to_next_speed_limit = UnityEngine.Random.Range (0, 70);

		// Every overlap hides the semaphore and restarts its countdown. Only a red light costs 150
		// coins and resets Careful Driver progress.
		semaphore.OnOverlap += delegate (bool is_red) 
		{
			semaphore.Hide ();

			time_to_next_semaphore = UnityEngine.Random.Range (40, 100);

			if (!is_red)
				return;

			AddGold (-150);
			penalty.Show ("Semaphore Penalty", 150);

			StaticData.achivments ["Careful Driver"].SetValue (0);

		};


		speed_limit.OnBrake += delegate () 
		{
			AddGold (-100);
			penalty.Show ("Speed Penalty", 100);

			StaticData.achivments ["Careful Driver"].SetValue (0);


			speed_limit.Hide ();

			// After a speed penalty the next sign comes sooner than the 180–240 s gap set when a
			// sign expires.
			time_to_next_speed_limit = UnityEngine.Random.Range (10, 20);
		};
	}

	public Mission Mission
	{
		get { return mission; }
		set { mission = value; }
	}

	public bool ReversMission
	{
		get { return revers_mission; }
	}

	public SubwayNode StartNode
	{
		get { return start_node; }
	}

	/// <summary>
	/// Counts the timers down by frame time until they reach zero or below. They stay there until a
	/// non-station node uses them.
	/// </summary>
	private void FreeRideEvents()
	{
		if (!mission.freeride)
			return;

		if (time_to_next_semaphore > 0)
			time_to_next_semaphore -= Time.deltaTime;

		if (time_to_next_speed_limit > 0)
			time_to_next_speed_limit -= Time.deltaTime;
	}

	private void FreeRideEventsOnNewNode(SubwayNode node)
	{
		
		if (!mission.freeride)
			return;

		if (node.type == NodeType.Station)
			return;

		// The semaphore is placed at this node's last waypoint in the current travel direction, so
		// it stands at the node's far end.
		if (time_to_next_semaphore <= 0 && !semaphore.Active) 
		{
			semaphore.transform.position = node.transform.TransformPoint (MC.revers ? node.WayPointRevers[node.WayPointRevers.Length - 1] : node.WayPointDirect[node.WayPointDirect.Length - 1]);
			semaphore.Activate (MC.player.transform, UnityEngine.Random.Range (40, 60)); 
		}


		// A due speed limit toggles. An active sign is hidden with a long gap. Otherwise it is
		// shown only when neither this node nor its neighbours is a station. The countdown is not
		// reset, so a sign still active on the next node is hidden there.
		if (time_to_next_speed_limit <= 0) 
		{
			if (speed_limit.Active)
			{
				speed_limit.Hide ();
				time_to_next_speed_limit = UnityEngine.Random.Range (180, 240);
			} else if (node.type != NodeType.Station && node.prev.type != NodeType.Station && node.next.type != NodeType.Station)
				speed_limit.Activate ();

		}

		// Each non-station node adds one to Careful Driver, and the message counts these nodes as
		// kilometres.
		if (StaticData.achivments ["Careful Driver"].AddValueAndCheckLevel (1)) 
		{
			int deltaToLvl = StaticData.achivments["Careful Driver"].DeltaToNextLevel;
			string msg = deltaToLvl == 0 ? "GREAT! NOW YOU ARE OFFICIALY CAREFUL DRIVER!" :
				"DRIVE NEXT " + deltaToLvl + " KM WITHOUT ANY PENALTIES TO UNLOCK NEXT LEVEL";
			achiev_screen.Show(careful_driver_spr, StaticData.achivments["Careful Driver"].Level, msg, "CAREFUL DRIVER");

		}
	}


	public void OnUpdate()
	{

		if (MC.kmh > max_speed_reached) 
		{
			max_speed_reached = MC.kmh;

			var a = StaticData.achivments ["Speed Lover"];

			// The integer speed is stored as the value, and AddValueAndCheckLevel(0) only checks
			// for a new level without adding.
			if (MC.kmh > a.CurrentValue) 
			{
				a.SetValue ((int)MC.kmh);

				if (a.AddValueAndCheckLevel (0)) {
					int val = a.CurrentLevelValue;
					string txt = val == 0 ? "GREAT! YOU ARE QUICK AS THE WIND" :
						"SPEED UP TO " + val + " KM/H TO UNLOCK NEXT LEVEL";

					achiev_screen.Show (speed_lover_spr, a.Level, txt, "SPEED LOVER");
				}
			}
		}


		FreeRideEvents ();
	}


	public void MissStopOnStation()
	{
		miss_stop_on_station = true;
	}

	public void OnNextNode(SubwayNode node)
	{
		FreeRideEventsOnNewNode (node);
	}

	public void OnEnterStation(Station st)
	{
		miss_stop_on_station = false;
	}

	public void OnSignSkipped(Station st)
	{
		

		if (sign_skiped_this_station)
			return;

		sign_skiped_this_station = true;


		if (mission.just_reach && (st.name == mission.station_finish) && !mission.freeride) {
			win_method ();
			return;
		}

		
		if (not_stoped_at_station_yet) 
		{
			// Reached only in free ride, because the non-free-ride finish case returned above.
			if (mission.just_reach && st.name == mission.station_finish)
			{
				win_method ();
				return;
			}


			// A station that is not stopped at loses a normal mission. In free ride it costs 200
			// coins once. Other missions lose unless can_ignore_stations is set.
			if (st.name == mission.station_finish && !mission.freeride)
				lose_method ();
			
			else if (mission.freeride) 
			{
				AddGold (-200);
				penalty.Show ("Station Penalty", 200);

				StaticData.achivments ["Careful Driver"].SetValue (0);

				not_stoped_at_station_yet = false;
			} else if (!mission.can_ignore_stations)
				lose_method ();
		}


	}

	public void OnLeaveStation(Station st)
	{

		if (mission.just_reach || mission.freeride) 
		{
			if (st.name == mission.station_finish) 
			{
				// Rearmed first: where the win does nothing (an older line's end) the ride goes on.
				not_stoped_at_station_yet = true;
				sign_skiped_this_station = false;
				win_method ();
					return;
			}
		}

		// In a normal mission, passing out of the finish station means the mission is lost.
		if (st.name == mission.station_finish && !mission.freeride)
			lose_method ();


		else if (not_stoped_at_station_yet) 
		{
			if (mission.freeride) 
			{
				AddGold (-200);

				penalty.Show ("Station Penalty", 200);
				StaticData.achivments ["Careful Driver"].SetValue (0);


				not_stoped_at_station_yet = false;
			} else if (!mission.can_ignore_stations)
				lose_method ();
		}
			

		// Rearms both flags for the next station, whatever happened at this one.
		not_stoped_at_station_yet = true;

		sign_skiped_this_station = false;

		first_node = false;
	

	}

	public void OnStopStation(Station st)
	{
		not_stoped_at_station_yet = false;

		// first_node keeps the start station out of Station Collector and On Target.
		if (!first_node && StaticData.achivments ["Station Collector"].AddValueAndCheckLevel (1)) 
		{
			int deltaToLvl = StaticData.achivments["Station Collector"].DeltaToNextLevel;
			string msg = deltaToLvl == 0 ? "NOW YOU ARE OFFICIALLY STATION COLLECTOR!" :
				"GREAT! " + deltaToLvl + " STATIONS MORE TO UNLOCK NEXT LEVEL";
				achiev_screen.Show(station_collector_spr, StaticData.achivments["Station Collector"].Level, msg, "STATION COLLECTOR");
		}


		if (!first_node && !miss_stop_on_station && StaticData.achivments ["On Target"].AddValueAndCheckLevel (1)) 
		{
			int deltaToLvl = StaticData.achivments["On Target"].DeltaToNextLevel;
			string msg = deltaToLvl == 0 ? " IMPRESSIVE! YOU A VERY ACCURETE DRIVER!" :
				"STOP CAREFULLY AT NEXT " + deltaToLvl + " STATIONS TO UNLOCK NEXT LEVEL";
			achiev_screen.Show(on_target_spr, StaticData.achivments["On Target"].Level, msg, "ON TARGET");
		}


		if (st.name == mission.station_finish) 
		{
			// The max speed challenge is lost when the top speed this run is below
			// mission.max_speed.
			if (mission.max_speed_challenge && max_speed_reached < mission.max_speed) {
				lose_method ();
				return;
			}
			
			win_method ();
		}
	}

	public void AddGold(int val)
	{
		// Coins never go below zero. Example: 120 coins and -150 gives 0.
		var g = Mathf.Clamp (StaticData.gold + val, 0, int.MaxValue);

		StaticData.gold = g;

		money.Money = g;

		// Only earnings count toward Money Maker. Penalties don't subtract from it.
		if (val > 0 && StaticData.achivments ["Money Maker"].AddValueAndCheckLevel (val)) 
		{
			int deltaToLvl = StaticData.achivments["Money Maker"].DeltaToNextLevel;
			string msg = deltaToLvl == 0 ? "GREAT! YOU ARE TRUE MONEY MAKER!" :
				"EARN " + deltaToLvl + " COINS MORE TO UNLOCK NEXT LEVEL";
			achiev_screen.Show(money_maker_spr, StaticData.achivments["Money Maker"].Level, msg, "MONEY MAKER");

		} 


		StaticData.Save ();

		// Running out of coins in free ride ends the run one second later through Lose below.
		if (g == 0 && mission.freeride) {
			Invoke ("Lose", 1f);
		}
	}

	private void Lose()
	{
		MC.lose_text.text = "OUT OF COINS";
		lose_method ();
	}
}
