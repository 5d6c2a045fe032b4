/*
 * Models energy as float Charge amounts passed between nodes that talk through IReciever (recieve,
 * get_limit) and IProvider (provide). Distribution hands charge to one receiver, splits it evenly
 * over a list, or caps a delivery and returns the rest. Storage nodes add incoming charge to a
 * Charge field and take it out again. accum sends one rate's worth per provide call when its store
 * covers it, indic forwards each received amount to its outputs at once, ccore pushes its produce
 * amount, and ddorr buffers charge until try_open can spend its threshold.
 */
using System;
using System.Collections.Generic;

// "intelligent" charge

namespace EnergyNetwork
{
    // a flow in space (like room temperature or light energy)
	public struct Charge 
	{
	    /// <summary>
	    /// Neither charge nor consume clamps, so units can drop below zero or pass any capacity;
	    /// since Charge is a struct, calling these on a field changes that field in place.
	    /// </summary>
	    public float units;

        public Charge(float units)
        {
            this.units = units;
        }

        public void charge(Charge amount)
        {
            this.units += amount.units;
        }

        public void consume(Charge amount)
        {
            this.units -= amount.units;
        }
	}

    /// <summary>
    /// toCharge turns one tick's worth into a Charge of the same number, e.g. 2 units_per_tick
    /// gives Charge(2).
    /// </summary>
    public struct Rate
    {
        public float units_per_tick;
        public Charge toCharge()
        {
            return new Charge(this.units_per_tick);
        }
    }

    // distribute energy
    public class Distribution
    {
       

        /// <summary>
        /// Delivers at most limit to dst and returns what did not fit: amount 7 with limit 5
        /// delivers 5 and returns 2, while amount 3 (or exactly 5) delivers it all and returns 0.
        /// </summary>
        public static Charge recieve_up_to(IReciever dst, Charge amount, Charge limit)
        {
            if (amount.units > limit.units)
            {
                dst.recieve(limit);
                return new Charge(amount.units - limit.units);
            }
            else
            {
                dst.recieve(amount);
                return new Charge(0);
            }
        }

        public static void provide(IProvider src, IReciever dst, Charge amount)
        {
            dst.recieve(amount);
        }

        /// <summary>
        /// Each receiver gets amount divided by the count as a float, so 10 over 3 receivers is
        /// about 3.33 each; an empty list returns before any division.
        /// </summary>
        public static void provide(IProvider src, List<IReciever> dst, Charge amount)
        {
            if (dst.Count < 1)
            {
                return;
            }
            Charge _each = new Charge(amount.units / dst.Count);

            foreach (var d in dst)
            {
                d.recieve(_each);
            }
        }

        /// <summary>
        /// Sums every receiver's get_limit, starting from 0, so an empty list reports 0; indic
        /// reports this sum as its own limit.
        /// </summary>
        public static Charge get_reciever_limit(List<IReciever> dst)
        {
            Charge _limit = new Charge(0);

            foreach (var d in dst)
            {
                _limit.charge(d.get_limit());
            }
            return _limit;
        }


    }

    // an energy storage
    class capac
    {
        private Charge capacity;
        private Charge store;
        public capac()
        {

        }

        // put charge to storage wether the storage is overfull or not
        public void charge(Charge amount)
        {
            this.store.charge(amount);

        }
        // put charge out of the storage wether the storage has no more, after it stores 0
        public void drain(Charge amount)
        {
            this.store.consume(amount);
        }

        public Charge get_remaining_capacity()
        {
            // Goes negative once store passes capacity, because charge does not check the limit.
            return new Charge(this.capacity.units - this.store.units);
        }

        public bool can_provide(Charge amount)
        {
            // An exact match counts, so a store of 5 can provide 5.
            if (this.store.units >= amount.units)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool can_provide(Rate rate)
        {
            return this.can_provide(rate.toCharge());
        }
    }

    //  has storage and rate
    class accum : IReciever, IProvider
    {
        /// <summary>
        /// The single receiver that provide sends each rate's worth to.
        /// </summary>
        IReciever output;
        private capac cap;
        private Rate rate;

        public accum()
        {
            this.cap = new capac();
        }

        public void recieve(Charge amount)
        {
            // Takes the whole amount with no limit check; callers wanting a cap can use get_limit
            // with Distribution.recieve_up_to.
            this.cap.charge(amount);
        }

        public Charge get_limit()
        {
            return this.cap.get_remaining_capacity();
        }

        public void provide()
        {
            // Sends one rate's worth out of the store only when the store holds at least that much.
            if (this.cap.can_provide(this.rate))
            {
                // The same one-tick amount is sent first and then drained, so the store falls by
                // exactly what was delivered.
                Distribution.provide(this, this.output, this.rate.toCharge());
                this.cap.drain(this.rate.toCharge());
            }
        }
    }

    // has storage
    class storre : IReciever, IProvider
    {
        private Charge capacity;
        private Charge store;
        public storre()
        {

        }

        public void recieve(Charge amount)
        {
            this.store.charge(amount);
        }

        public Charge get_limit()
        {
            return new Charge(this.capacity.units - this.store.units);
        }

        public bool can_provide(Charge amount)
        {
            if (this.store.units >= amount.units)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void provide()
        {
        }

        /// <summary>
        /// Subtracts without checking the store; ddorr calls it only after can_provide has passed.
        /// </summary>
        public void provide(Charge amount)
        {
            this.store.consume(amount);
        }
    }

    // opens when has enough charged
    class ddorr : IReciever
    {
        private Charge threshold;
        private storre buf;

        public ddorr()
        {
            this.buf = new storre();
        }

        public void recieve(Charge amount)
        {
            // Charge is buffered here even though get_limit reports 0.
            this.buf.recieve(amount);
        }

        public Charge get_limit()
        {
            return new Charge(0); // does not accept any intentionally.
        }

        /// <summary>
        /// When the buffer holds less than threshold nothing is spent and the door stays shut,
        /// keeping the partial charge for a later call.
        /// </summary>
        public void try_open()
        {
            // check wether has enough energy
            if (this.buf.can_provide(this.threshold))
            {
                this.buf.provide(this.threshold);
                this.open();
            }
        }

        public void open()
        { }
    }

    // electic wall
    class ewall : IReciever
    {
        private Charge threshold;

        public ewall()
        {

        }

        public void recieve(Charge amount)
        {
        }

        public Charge get_limit()
        {
            return new Charge(0); // does not accept any intentionally.
        }
    }


    // provides always after it has got a charge
    class indic : IReciever, IProvider
    {
        private List<IProvider> inputs;
        private List<IReciever> outputs;

        /// <summary>
        /// Holds only the latest received amount; a new recieve replaces it instead of adding to
        /// it.
        /// </summary>
        private Charge hold;

        public indic()
        {
            this.outputs = new List<IReciever>();
        }

        public void provide()
        {
            Distribution.provide(this, this.outputs, this.hold);
        }

        public void recieve(Charge amount)
        {
            // Replaces hold and forwards it straight away, split evenly across outputs.
            this.hold = amount;
            this.provide();
        }

        public Charge get_limit()
        {
            return Distribution.get_reciever_limit(this.outputs);
        }
    }

    // provides always charge
    class ccore : IProvider
    {
        private List<IReciever> outputs;
        private Charge produce;

        public ccore()
        {
            this.outputs = new List<IReciever>();
        }

        public void provide()
        {
            // Pushes the full produce amount on every call, split evenly over outputs.
            Distribution.provide(this, this.outputs, this.produce);
        }
    }
}
