using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

/// <summary>
/// Grid node of the energy network. Each frame providers push an amount outward through neighbours,
/// and consumers pull it back by asking neighbours in NORTH, SOUTH, EAST, WEST order.
/// </summary>
public class Conductor : MonoBehaviour {

    public ENERGY_NETWORK_ROLE role = ENERGY_NETWORK_ROLE.CONDUCTOR; // CONSUMER, PROVIDER OR CONDUCTOR Effect

    public Conductor NORTH = null;
    public Conductor SOUTH = null;
    public Conductor EAST = null;
    public Conductor WEST = null;
    
	// Unity Events
	public UnityEvent when_on;
	public UnityEvent when_off;

    // "EnergyNetworkSegment" = conductor and it's neighbours
    private int energy = 0; // used to store and transfer energy amount if this is a condutor
    public int produce_amount = 1; // amount to retrieve from accumulator and send to the next conductors, used if this is a provider
    private int consume_amount = 1; // amount to request from providers and distribute to the conductors, used if this is a consumer

    private bool consume_sucessful = false; // has consumed sucessfully?
    private int consumed_amount = 0; // energy amount already consumed when this is a provider

    /// <summary>
    /// Per-frame visit lists keyed by consumer; they stop a pull request from cycling through the
    /// same conductor twice. Update clears them.
    /// </summary>
    private List<Conductor> tried_consume = new List<Conductor>();
    private List<Conductor> tried_consume_again = new List<Conductor>();

	public Accumulator accu;

	[HideInInspector]
	public bool is_managed;


    private static bool dbglog = false;
    public bool debug_log; // dbglog = special logs of EnergyNetwork 
	
	/*
	* A Conductor can be a energy network's
	* - ACCUMULATOR --> fuel tank, fuse box/battery/fusion reactor?
	* - PROVIDER --> generators like solar, wind turbines, diesel generators
	* - CONSUMER --> doors, consumers at all, for example the mothersship's entrance door
	*                a all of its segments must be energized to be activated
	* - CONDUCTOR --> wires, switches or anything to transmit energy from provider/accumulator 
	*                 to a consumer
	*
	* ------------ INTERFACE ---------------------------
	* 
	* switches manipulate the energy network by wire distribution.
	* manipulates the energy network by wire distribution
	*/

	// block generation of energy?
	[HideInInspector]
	public bool block_energy = false;

    private bool last_frame_off;
    private bool forwarded; // passed a delivery on this frame


    void Awake()
    {
        if (dbglog)
        {
            this.debug_log = true;
        }
        // Makes the links symmetric before the manager traverses them in its Start.
        this.fix_connections();
    }

    public void set_produce_amnt(int amount)
    {
        this.produce_amount = amount;
    }

    // consumation stuff: consume!
    public bool try_consume(Conductor conductor, Conductor consumer, Conductor src, int amount, bool again)
    {
        if (conductor == null)
        {
            return false;
        }
        if (conductor == consumer)
        {
            return false;
        }
        if (conductor == src)
        {
            return false;
        }
        return conductor.try_consume(consumer, amount, again);
    }

    /// <summary>
    /// Tries neighbours in fixed order and stops at the first that can supply; which source is
    /// drained therefore depends on this order.
    /// </summary>
    public bool conduct_consume(Conductor consumer, Conductor src, int amount, bool again)
    {
        bool _res = false;

        if (!_res)
        {
            if (this.debug_log)
            {
                Debug.Log("[conduct_consume : " + this.name + " ] NORTH");
            }
            _res = this.try_consume(this.NORTH, consumer, this, amount, again);
        }
        if (!_res)
        {
            if (this.debug_log)
            {
                Debug.Log("[conduct_consume : " + this.name + " ] SOUTH");
            }
            _res = this.try_consume(this.SOUTH, consumer, this, amount, again);
        }
        if (!_res)
        {
            if (this.debug_log)
            {
                Debug.Log("[conduct_consume : " + this.name + " ] EAST");
            }
            _res = this.try_consume(this.EAST, consumer, this, amount, again);
        }
        if (!_res)
        {
            if (this.debug_log)
            {
                Debug.Log("[conduct_consume : " + this.name + " ] WEST");
            }
            _res = this.try_consume(this.WEST, consumer, this, amount, again);
        }

        return _res;
    }

    // check whether this conductor has got energy then fire on/off events
    public void check_energy()
    {
        // Only plain conductors fire on/off here; consumers fire their events in receive.
        if (role == ENERGY_NETWORK_ROLE.CONDUCTOR)
        {
            if (this.energy > 0)
            {
                Indicators indica = this.GetComponent<Indicators>();
                if (indica != null)
                {
                    indica.activate();
                }

                if (this.when_on != null)
                {
                    this.when_on.Invoke();
                }
            }
            else
            {
                if (this.energy <= 0)
                {
                    if (this.when_off != null)
                    {
                        Indicators indica = this.GetComponent<Indicators>();
                        if (indica != null)
                        {
                            indica.deactivate();
                        }

                        if (this.when_off != null)
                        {
                            this.when_off.Invoke();
                        }
                    }
                }
            }
        }
    }

    //Resourcen vorhanden
    private bool accu_can_consume()
    {
        if (this.accu == null)
        {
            return false;
        }
        else
        {
            // True only while the battery is not full; a full battery accepts no more charge.
            if (this.accu.capacity > this.accu.store)
            {
                return true;
            }
        }
        return false;
    }

    //Empfänger, Ichbinvoll erhalte was von dir
    public void receive(Conductor provider, int amount)
    {
        if (this.debug_log)
        {
            Debug.Log(" -- RECEIVE( " + name + " ): " + amount + " amount from " + provider);
        }

        if (this.role == ENERGY_NETWORK_ROLE.ACCUMULATOR)
        {
            if (this.debug_log)
            {
                Debug.Log("ACCUMULATOR amount " + amount + " can? " + this.accu_can_consume());
            }

            // A battery is charged only when it can pull the same amount back through the network,
            // first from providers, then with again set so other batteries may supply.
            if (amount > 0 && this.accu_can_consume())
            {
                bool _res = this.conduct_consume(this, this, this.consume_amount, false);

                if (_res || this.conduct_consume(this, this, this.consume_amount, true))
                {
                    if (this.debug_log)
                    {
                        Debug.Log("ACCU::CONSUME");
                    }
                    this.accu.receive(amount);
                }
            }
            // Turns logging off after the first accumulator receive, so later frames are silent
            // for this node.
            this.debug_log = false;
        }

        if (amount > 0 && this.role == ENERGY_NETWORK_ROLE.CONSUMER)
        {
            if (this.debug_log)
            {
                Debug.Log("[CONSUMER : " + this.name + " ] received " + amount + " energy");
            }

            // A consumer already served this frame keeps its power; otherwise the first pass draws
            // only from providers and the second pass with again true also lets batteries supply.
            bool _res = this.consume_sucessful || this.conduct_consume(this, this, this.consume_amount, false);

            if (!_res)
            {
                _res = this.conduct_consume(this, this, this.consume_amount, true);
            }

            if (_res)
            {
                this.consume_sucessful = true;

                if (this.debug_log)
                {
                    Debug.Log("---------------------> WRROOOOOM!!!");
                }

                if (this.when_on != null)
                {
                    this.when_on.Invoke();
                }
            }
            else
            {
                this.consume_sucessful = false;

                if (this.debug_log)
                {
                    Debug.Log(" not enough energy available!");
                }

                if (this.when_off != null)
                {
                    this.when_off.Invoke();
                }
            }
        }

        // Energy is overwritten, not summed, so the last delivery this frame wins; it is then
        // forwarded onward.
        this.energy = amount;
        this.check_energy();

        // Forwards to every neighbour except the sender, once a frame, so a loop in the grid ends
        // at a node that has already passed the energy on.
        if (this.forwarded)
        {
            return;
        }
        this.forwarded = true;
        this.provide_to_all(this.energy, provider);
    }
    // Anbieter, kenn ich wen der von dir was batuchen will?
    public void provide(Conductor receiver, int amount)
    {
        if (receiver != null)
        {
            receiver.receive(this, amount);
        }
    }

    //Bedarf ich zurück an resourcen abgeben?
    public void consume(Conductor provider, int amount)
    {

    }

    // einspeisung aus anderen netzwerkquellen
    public bool try_consume(Conductor consumer, int amount, bool again)
    {
        string _msg = " try_consume: ";

        bool _success = false;

        if (again)
        {
            if (this.tried_consume_again.Contains(consumer))
            {
                // alle wege an diesen leitern durchgespeist
                return false;
            }
            else
            {
                this.tried_consume_again.Add(consumer);
            }
        }
        else
        {
            if (this.tried_consume.Contains(consumer))
            {
                // alle wege an diesen leitern durchgespeist
                return false;
            }
            else
            {
                this.tried_consume.Add(consumer);
            }
        }

        _msg += " > ";

        // Batteries supply only on the second pass and only if they hold enough; a battery feeds
        // another battery only when it holds more, so charge flows from fuller to emptier ones.
        if ( again && this.role == ENERGY_NETWORK_ROLE.ACCUMULATOR && this.accu && this.accu.store - amount >= 0)
        {
            if (consumer.role == ENERGY_NETWORK_ROLE.ACCUMULATOR)
            {
                Accumulator consumer_acc = consumer.GetComponent<Accumulator>();

                if (consumer_acc.store < this.accu.store)
                {
                    this.accu.provide(amount);
                    _success = true;
                }
            }
            else
            {      
                this.accu.provide(amount);


                _success = true;
            }
        }     
        if ( this.role == ENERGY_NETWORK_ROLE.PROVIDER)
        {
            _msg += " provider( "+ this.name + " : " + (this.produce_amount - this.consumed_amount) +" )";

            // A provider serves requests until its consumed_amount reaches produce_amount, e.g.
            // produce 3 serves three requests of 1 per frame.
            if (this.consumed_amount + amount <= this.produce_amount)
            {
                if (this.debug_log)
                {
                    Debug.Log("provider(" + this.name + ") " + this.consumed_amount + " => " + (this.consumed_amount + amount));
                }

                this.consumed_amount += amount;
                _success = true;
            }
            else
            {
                _success = false;
            }
        }
        else if (this.role == ENERGY_NETWORK_ROLE.CONDUCTOR)
        {
            _msg += " conductor ";
            // Conductors relay the request onward with themselves as the source so the request
            // does not return to them.
            bool _passed = this.conduct_consume(consumer, this, amount, again);
            if(_passed)
            {
                this.energy -= amount;
            }
            _success = _passed;
        }
        else
        {
            _msg += " ( no role )";
        }

        _msg += _success ? " YAY" : " boo";

        if (this.debug_log)
        {
            Debug.Log(_msg);
        }

        return _success;
    }

    private void consume()
    {

    }
    

    void Update()
    {

        // Clearing the visit lists lets every consumer try again each frame.
        this.tried_consume.Clear();
        this.tried_consume_again.Clear();
        this.forwarded = false;

        if(this.energy<=0)
        {
            this.check_energy();
        }

        // Energy is cleared each frame and must be delivered again by the manager's LateUpdate.
        this.energy = 0;

        if (!this.consume_sucessful && this.role == ENERGY_NETWORK_ROLE.CONSUMER)
        {
            // A consumer that got nothing fires when_off once, not every frame, until it succeeds
            // again.
            if (this.when_off != null && !this.last_frame_off)
            {
                this.when_off.Invoke();
                this.last_frame_off = true;
            }
        }
        else
        {
            this.last_frame_off = false;
        }
        this.consume_sucessful = false;
        // Resets the provider budget for the next frame's requests.
        this.consumed_amount = 0;
    }

	// manualy provide an amount to all neighbours
    public void provide_to_all(int amount, Conductor p_provider = null)
    {
        if (this.debug_log)
        {
            Debug.Log("---> this( " + name + " ) provides amount(" + amount + ") received from " + p_provider + "\n");
        }

        //provide to all neighbour, but not to provider ( prevent lock )
        if (this.NORTH != null && this.NORTH != p_provider)
        {
            if (this.debug_log)
            {
                Debug.Log(" -- this( " + name + " ) provides NORTH( " + this.NORTH + " ) received from ( " + p_provider + " ) same?" + (this.NORTH == p_provider));
            }

            this.provide(this.NORTH, amount);
        }
        if (this.SOUTH != null && this.SOUTH != p_provider)
        {
            if (this.debug_log)
            {
                Debug.Log(" -- this( " + name + " ) provides SOUTH( " + this.SOUTH + " ) received from ( " + p_provider + " ) same?" + (this.SOUTH == p_provider));
            }


            this.provide(this.SOUTH, amount);
        }
        if (this.EAST != null && this.EAST != p_provider)
        {
            if (this.debug_log)
            {
                Debug.Log(" -- this( " + name + " ) provides EAST( " + this.EAST + " ) received from ( " + p_provider + " ) same?" + (this.EAST == p_provider));
            }

            this.provide(this.EAST, amount);
        }
        if (this.WEST != null && this.WEST != p_provider)
        {
            if (this.debug_log)
            {
                Debug.Log(" -- this( " + name + " ) provides WEST( " + this.WEST + " ) received from ( " + p_provider + " ) same?" + (this.WEST == p_provider));
            }

            this.provide(this.WEST, amount);
        }

    }


    void LateUpdate()
    {
    }

    public void disconnect(Conductor conductor)
    {
        if (this.NORTH == conductor)
        {
            this.NORTH = null;
        }
        if (this.SOUTH == conductor)
        {
            this.SOUTH = null;
        }
        if (this.EAST == conductor)
        {
            this.EAST = null;
        }
        if (this.WEST == conductor)
        {
            this.WEST = null;
        }
    }
    
    // ordnet obere Zeile z.B.
    // this.NORTH = bulb;
    // bulb.SOUTH = this;
    public void fix_connections()
    {
        // Makes each link two-way, e.g. setting NORTH = bulb also sets bulb.SOUTH = this; a
        // neighbour's previous opposite link is overwritten.
        if (this.NORTH != null && this.NORTH.SOUTH != this)
        {
            this.NORTH.SOUTH = this;
        }

        if (this.SOUTH != null && this.SOUTH.NORTH != this)
        {
            this.SOUTH.NORTH = this;
        }

        if (this.EAST != null && this.EAST.WEST != this)
        {
            this.EAST.WEST = this;
        }


        if (this.WEST != null && this.WEST.EAST != this)
        {
            this.WEST.EAST = this;
        }
    }
}
