/*
 * A rotatable grid tile that changes which neighbours its parent Conductor links to. While a
 * collider tagged PlayerTrigger is inside its trigger, the right and left button signals turn it a
 * quarter turn, animated over frames by Update and process_turning. The tile is disconnected when
 * a turn starts and reconnected when it ends, with the SWITCH_TYPE and new SWITCH_ROTATION picking
 * which of the four neighbours cached in Start stay linked. Start also applies the authored
 * rotation instantly and sets up the indicators and sound.
 */
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Shapes by the sides linked at rotation NONE: LINE north and south, SWITCH_L north and east,
/// SWITCH_T all but north. TRANSFERSWITCH matches no branch in reconnect_conductor, so its links
/// stay cleared.
/// </summary>
public enum SWITCH_TYPE
{
    LINE = 0,
    SWITCH_L = 1,
    SWITCH_T = 2,
    TRANSFERSWITCH = 3
}
/// <summary>
/// Quarter turns clockwise from the authored pose: RIGHT one, AROUND two, LEFT three.
/// turn_clockwise steps forward through this order and turn_anticlockwise steps back.
/// </summary>
public enum SWITCH_ROTATION
{
    NONE = 0,
    RIGHT = 1,
    AROUND = 2,
    LEFT = 3
}

public class Switch : MonoBehaviour
{
    public Indicators indicators_self;

    public SWITCH_ROTATION switch_rotation;
    /// <summary>
    /// The parent Conductor's neighbours, copied in Start and kept as the fixed set each reconnect
    /// picks from while the Conductor's own fields change.
    /// </summary>
    public Conductor NORTH;
    public Conductor SOUTH;
    public Conductor EAST;
    public Conductor WEST;
    public Light interact_light;
    public SWITCH_TYPE type;
    public AudioSource sfx_switch_turn;
    /// <summary>
    /// False until Start finishes, so no turn sound plays before then.
    /// </summary>
    private bool audio_on;

    private Quaternion prev_rot=Quaternion.identity;
    private Quaternion target_rot = Quaternion.identity;

    /// <summary>
    /// True while at least one PlayerTrigger collider overlaps; it gates both rotate handlers.
    /// </summary>
    public bool flag_can_interact = false;


    [SerializeField] private GameObject hintObject;
    private bool hintHasBeenUsed = false;

	private void RotateClockwise()
	{
		if (flag_can_interact)
		{
			turn_clockwise(false, false);
            // The hint is hidden on the first clockwise request made while interactive, even if a
            // turn in progress makes that request do nothing; anticlockwise requests leave it.
            if (hintHasBeenUsed == false)
			{
                hintObject.SetActive(false);
                hintHasBeenUsed = true;
			}
		}
	}

	private void RotateAntiClockwise()
	{
		if (flag_can_interact)
		{
			turn_anticlockwise(false,false);
		}
	}

	/// <summary>
	/// Cuts the tile out of the network: each cached neighbour drops this conductor, all four of
	/// its links are cleared, then fix_connections runs. The conductor is the nearest Conductor on
	/// this object or a parent.
	/// </summary>
	private void disconnect_conductor()
    {
        Conductor conductor = this.GetComponentInParent<Conductor>();

        if (NORTH != null)
        {
            NORTH.disconnect(conductor);
        }
        if (SOUTH != null)
        {
            SOUTH.disconnect(conductor);
        }
        if (EAST != null)
        {
            EAST.disconnect(conductor);
        }
        if (WEST != null)
        {
            WEST.disconnect(conductor);
        }

        conductor.NORTH = null;
        conductor.SOUTH = null;
        conductor.EAST = null;
        conductor.WEST = null;
        conductor.fix_connections();
    }
    /// <summary>
    /// Relinks only the sides open for the current type and rotation. E.g. a SWITCH_L turned RIGHT
    /// once has its north and east openings facing east and south, so EAST and SOUTH are linked.
    /// </summary>
    private void reconnect_conductor()
    {
        Conductor conductor = this.GetComponentInParent<Conductor>();
        // NONE and AROUND both run north to south, since a line looks the same after a half turn.
        if (type == SWITCH_TYPE.LINE)
        {
            switch (this.switch_rotation)
            {
                case SWITCH_ROTATION.NONE:
                case SWITCH_ROTATION.AROUND:
                    {
                        conductor.NORTH = NORTH;
                        conductor.SOUTH = SOUTH;
                        conductor.EAST = null;
                        conductor.WEST = null;
                        break;
                    }
                case SWITCH_ROTATION.LEFT:
                case SWITCH_ROTATION.RIGHT:
                    {
                        conductor.NORTH = null;
                        conductor.SOUTH = null;
                        conductor.EAST = EAST;
                        conductor.WEST = WEST;
                        break;
                    }
            }
        }
        if (type == SWITCH_TYPE.SWITCH_L)
        {
            switch (this.switch_rotation)
            {
                case SWITCH_ROTATION.NONE:
                    {
                        conductor.NORTH = NORTH;
                        conductor.SOUTH = null;
                        conductor.EAST = EAST;
                        conductor.WEST = null;
                        break;
                    }
                case SWITCH_ROTATION.AROUND:
                    {
                        conductor.NORTH = null;
                        conductor.SOUTH = SOUTH;
                        conductor.EAST = null;
                        conductor.WEST = WEST;
                        break;
                    }
                case SWITCH_ROTATION.LEFT:
                    {
                        conductor.NORTH = NORTH;
                        conductor.SOUTH = null;
                        conductor.EAST = null;
                        conductor.WEST = WEST;
                        break;
                    }
                case SWITCH_ROTATION.RIGHT:
                    {
                        conductor.NORTH = null;
                        conductor.SOUTH = SOUTH;
                        conductor.EAST = EAST;
                        conductor.WEST = null;
                        break;
                    }
            }
        }
        // The closed side turns with the tile: north at NONE, east at RIGHT, south at AROUND, west
        // at LEFT.
        if (type == SWITCH_TYPE.SWITCH_T)
        {
            switch (this.switch_rotation)
            {
                case SWITCH_ROTATION.NONE:
                    {
                        conductor.NORTH = null;
                        conductor.SOUTH = SOUTH;
                        conductor.EAST = EAST;
                        conductor.WEST = WEST;
                        break;
                    }
                case SWITCH_ROTATION.AROUND:
                    {
                        conductor.NORTH = NORTH;
                        conductor.SOUTH = null;
                        conductor.EAST = EAST;
                        conductor.WEST = WEST;
                        break;
                    }
                case SWITCH_ROTATION.LEFT:
                    {
                        conductor.NORTH = NORTH;
                        conductor.SOUTH = SOUTH;
                        conductor.EAST = EAST;
                        conductor.WEST = null;
                        break;
                    }
                case SWITCH_ROTATION.RIGHT:
                    {
                        conductor.NORTH = NORTH;
                        conductor.SOUTH = SOUTH;
                        conductor.EAST = null;
                        conductor.WEST = WEST;
                        break;
                    }
            }
        }
        conductor.fix_connections();
    }

    /// <summary>
    /// Clears before relinking so links from the previous rotation never survive into the new one.
    /// </summary>
    private void update_conductor_rot()
    {
        disconnect_conductor();
        reconnect_conductor();
    }
    bool is_turning_clockwise;
    bool is_turning_anticlock;
    float time_start;
    float time_turning;
	private void Update()
	{
        if(is_turning_clockwise || is_turning_anticlock)
        {
            process_turning();
        }
	}
	public bool process_turning()
    {
        // Scaled time times 10, so a turn takes about 0.1 s and freezes while the time scale is 0.
        // E.g. at 0.03 s a frame, progress goes 0.3, 0.6, 0.9, 1.2 and the turn completes on the
        // fourth frame.
        time_turning += Time.deltaTime * 10;
        // Slerp clamps the progress to 1, so the last frame lands exactly on target_rot.
        transform.rotation = Quaternion.Slerp(prev_rot, target_rot, time_turning);

        // Completion calls the turn method in done mode, which clears the turning flag, advances
        // switch_rotation and reconnects.
        if (time_turning > 1) {
            if (is_turning_clockwise)
            {
                turn_clockwise(true);
            }
            else if (is_turning_anticlock)
            {
                turn_anticlockwise(true);
            }
        }
        return false;
    }
    /// <summary>
    /// Three modes. force_fast snaps 90 degrees at once and updates state. Plain starts the
    /// animated turn with the tile disconnected and returns; while a turn runs it does nothing.
    /// done finishes the animation and reconnects.
    /// </summary>
    public void turn_clockwise(bool done=false,bool force_fast=false)
    {
        if (force_fast)
        {
            this.gameObject.transform.Rotate(Vector3.up, 90);
        }
        else if (!done)
        {
            if (is_turning_clockwise || is_turning_anticlock)
            {
                return; // a turn in progress finishes first
            }
            play_sfx();
            time_turning = 0;
            // The target is relative to the current pose, so each turn adds exactly 90 degrees
            // about the up axis.
            prev_rot = this.transform.rotation;
            target_rot = this.transform.rotation*Quaternion.AngleAxis(90, Vector3.up);
            is_turning_clockwise = true;
            disconnect_conductor();
            return;
        }
        else
        {
            is_turning_clockwise = false;
        }

        // Steps one quarter clockwise, e.g. LEFT becomes NONE, matching the 90 degrees just
        // applied.
        switch (this.switch_rotation)
        {
            case SWITCH_ROTATION.NONE: { this.switch_rotation = SWITCH_ROTATION.RIGHT; break; }
            case SWITCH_ROTATION.RIGHT: { this.switch_rotation = SWITCH_ROTATION.AROUND; break; }
            case SWITCH_ROTATION.AROUND: { this.switch_rotation = SWITCH_ROTATION.LEFT; break; }
            case SWITCH_ROTATION.LEFT: { this.switch_rotation = SWITCH_ROTATION.NONE; break; }
        }

        update_conductor_rot();
    }
    /// <summary>
    /// Mirror of turn_clockwise with -90 degrees and the reverse order of rotation steps; the same
    /// three modes apply.
    /// </summary>
    public void turn_anticlockwise(bool done = false,bool force_fast=false)
    {
        if (force_fast)
        {
            this.gameObject.transform.Rotate(Vector3.up, -90);
        }
        else if (!done)
        {
            if (is_turning_clockwise || is_turning_anticlock)
            {
                return; // a turn in progress finishes first
            }
            play_sfx();
            time_turning = 0;
            prev_rot = this.transform.rotation;
            target_rot = this.transform.rotation* Quaternion.AngleAxis(-90, Vector3.up);
            is_turning_anticlock = true;
            disconnect_conductor();
            return;
        }
        else
        {
            is_turning_anticlock = false;
        }
        // E.g. NONE becomes LEFT, three clockwise quarters being one anticlockwise quarter.
        switch (this.switch_rotation)
        {
            case SWITCH_ROTATION.NONE: { this.switch_rotation = SWITCH_ROTATION.LEFT; break; }
            case SWITCH_ROTATION.LEFT: { this.switch_rotation = SWITCH_ROTATION.AROUND; break; }
            case SWITCH_ROTATION.AROUND: { this.switch_rotation = SWITCH_ROTATION.RIGHT; break; }
            case SWITCH_ROTATION.RIGHT: { this.switch_rotation = SWITCH_ROTATION.NONE; break; }
        }

        update_conductor_rot();
    }

    private void play_sfx()
    {
        if(sfx_switch_turn!=null && audio_on)
        {
            Debug.Log("PLAY SWITCH SFX");
            sfx_switch_turn.Play();
        }
    }
    /// <summary>
    /// Counts overlapping PlayerTrigger colliders so overlapping volumes do not switch interaction
    /// off early. E.g. two enter and the count is 2; one leaves and the count is 1, still
    /// interactive; the other leaves and the count is 0, so the flag and light go off. Other
    /// colliders are ignored.
    /// </summary>
    private void set_interact_flag(Collider other,bool can_interact)
    {
        if(other && other.CompareTag("PlayerTrigger"))
        {
            if (can_interact)
            {
                player_collision_cnt++;
                if (flag_can_interact == false)
                {
                    flag_can_interact = can_interact;
                    interact_light.enabled = can_interact;
                }
            }
            else
            {
                player_collision_cnt--;
                if (player_collision_cnt == 0 && flag_can_interact == true)
                {
                    flag_can_interact = false;
                    interact_light.enabled = false;
                }
            }
        }
    }
    int player_collision_cnt;
    private void OnTriggerEnter(Collider other)
    {
        set_interact_flag(other, true);
    }
    private void OnTriggerExit(Collider other)
    {
        set_interact_flag(other, false);
    }

    void Start()
    {
        if(sfx_switch_turn != null)
        {
            // Replaces the reference with a clone parented to this tile, so each switch plays
            // through its own copy.
            sfx_switch_turn = Instantiate(sfx_switch_turn, this.transform);
        }

        // Hides the indicators for sides closed at rotation NONE, found by child name under
        // indicators_self.
        if (type == SWITCH_TYPE.LINE)
        {
            indicators_self.transform.Find("indicator_E").gameObject.SetActive(false);
            indicators_self.transform.Find("indicator_W").gameObject.SetActive(false);
        }
        if (type == SWITCH_TYPE.SWITCH_L)
        {
            indicators_self.transform.Find("indicator_S").gameObject.SetActive(false);
            indicators_self.transform.Find("indicator_W").gameObject.SetActive(false);
        }
        if (type == SWITCH_TYPE.SWITCH_T)
        {
            indicators_self.transform.Find("indicator_N").gameObject.SetActive(false);
        }
        interact_light.enabled = false;

        // Caches the authored neighbours before any turn clears the conductor's links.
        Conductor conductor = this.GetComponentInParent<Conductor>();
        if (conductor != null)
        {
            this.NORTH = conductor.NORTH;
            this.SOUTH = conductor.SOUTH;
            this.EAST = conductor.EAST;
            this.WEST = conductor.WEST;
        }

        // Applies the authored rotation by resetting to NONE and replaying instant turns; each
        // rotates the transform and steps the enum back toward the stored value. E.g. AROUND is
        // two anticlockwise steps, NONE to LEFT to AROUND.
        SWITCH_ROTATION c = this.switch_rotation;
        this.switch_rotation = SWITCH_ROTATION.NONE;
        switch (c)
        {
            case SWITCH_ROTATION.LEFT:
                {
                    turn_anticlockwise(false, true);
                    break;
                }
            case SWITCH_ROTATION.RIGHT:
                {
                    turn_clockwise(false, true);
                    break;
                }
            case SWITCH_ROTATION.AROUND:
                {
                    turn_anticlockwise(false, true);
                    turn_anticlockwise(false, true);
                    break;
                }
        }
        // Runs even for NONE, where no turn has updated the links yet.
        update_conductor_rot();
        audio_on = true;
    }

    /// <summary>
    /// Awake and OnDestroy pass the same method groups, so the StopListening calls name the
    /// handlers that were added.
    /// </summary>
    private void Awake()
    {
        PlayerInputSignalBox.StartListening("rightButtonPressed", RotateClockwise);
        PlayerInputSignalBox.StartListening("leftButtonPressed", RotateAntiClockwise);
    }

    private void OnDestroy()
    {
        PlayerInputSignalBox.StopListening("rightButtonPressed", RotateClockwise);
        PlayerInputSignalBox.StopListening("leftButtonPressed", RotateAntiClockwise);
    }
}
