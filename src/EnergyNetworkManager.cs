/*
 * Builds the energy grid once at Start by walking the Conductor links depth-first from this
 * object's own Conductor, sorting nodes into providers, accumulators and others and marking each
 * is_managed. Conductors carrying a Switch are also walked through the Switch's four links. Each
 * LateUpdate every provider pushes its produce_amount to its neighbours, then every accumulator
 * holding energy does the same, and Conductor.receive carries it on through the grid. That runs
 * after every Update of the frame, where each Conductor resets its per-frame flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class EnergyNetworkManager : MonoBehaviour
{
    public bool dbglog = false;

    /// <summary>
    /// Besides grouping nodes by role, membership in these lists marks a node as already visited,
    /// which ends the walk when links form a loop.
    /// </summary>
    List<Conductor> providers = new List<Conductor>();

    List<Conductor> accumulators = new List<Conductor>();

    List<Conductor> others = new List<Conductor>();

    List<Conductor> indicators = new List<Conductor>();

    /// <summary>
    /// from is the node just arrived from (null at the root) and is skipped among neighbours so the
    /// walk does not bounce straight back. A node already listed leaves _is_registered false and
    /// its links are not followed; a node whose role is none of the three checked here is never
    /// registered, so the branch ends there.
    /// </summary>
    private void traverse(Conductor from, Conductor conductor)
    {
        if (from != null)
        {
            if (this.dbglog)
            {
                Debug.Log("TRAVERSE FROM " + from + " > " + conductor);
            }
        }
        else
        {
            if (this.dbglog)
            {
                Debug.Log("START TRAVERSING " + conductor);
            }
        }

        // A missing link ends this branch; the log above it may still print a null conductor.
        if (conductor == null)
        {
            // dead line
            return;
        } 

        // register connections
        bool _is_registered = false;
        if ( conductor.role == ENERGY_NETWORK_ROLE.PROVIDER)
        {
            if (!this.providers.Contains(conductor))
            {
                if (this.dbglog)
                {
                    Debug.Log("EnergyNetworkManager: add provider( " + conductor.name + " )");
                }
                this.providers.Add(conductor);

                _is_registered = true;
            }
        }
        else if (conductor.role == ENERGY_NETWORK_ROLE.ACCUMULATOR )
        {
            if (!this.accumulators.Contains(conductor))
            {
                if (this.dbglog)
                {
                    Debug.Log("EnergyNetworkManager: add accumulator( " + conductor.name + " )");
                }
                this.accumulators.Add(conductor);
                _is_registered = true;
            }
        } 
        else if (conductor.role == ENERGY_NETWORK_ROLE.CONDUCTOR)
        {
            // A switch conductor is walked twice over: first through the Switch's own four links,
            // then through its Conductor links in the shared block below.
            if (conductor.GetComponentInChildren<Switch>())
            {
                if (!this.others.Contains(conductor))
                {
                    if (this.dbglog)
                    {
                        Debug.Log("EnergyNetworkManager: add switch( " + conductor.name + " )");
                    }
                    this.others.Add(conductor);
                    conductor.is_managed = true;
                    Switch conductor_switch = conductor.GetComponentInChildren<Switch>();

                    // Only the immediate sender is skipped; a longer loop back is stopped by the
                    // Contains check instead.
                    if ( from != conductor_switch.NORTH)
                    {
                        this.traverse(conductor, conductor_switch.NORTH);
                    }
                    if ( from != conductor_switch.SOUTH)
                    {
                        this.traverse(conductor, conductor_switch.SOUTH);
                    }
                    if ( from != conductor_switch.EAST)
                    {
                        this.traverse(conductor, conductor_switch.EAST);
                    }
                    if ( from != conductor_switch.WEST)
                    {
                        this.traverse(conductor, conductor_switch.WEST);
                    }


                    _is_registered = true;
                }
            }
            else
            {
                if (!this.others.Contains(conductor))
                {
                    if (this.dbglog)
                    {
                        Debug.Log("EnergyNetworkManager: add other( " + conductor.name + " )");
                    }
                    this.others.Add(conductor);
                    _is_registered = true;
                }
            }
        }

        // register neighbours
        if( _is_registered )
        {
            // Reached only on first registration, so each node's neighbours are walked at most
            // once.
            conductor.is_managed = true;
            if ( from != conductor.NORTH)
            {
                this.traverse(conductor, conductor.NORTH);
            }
            if ( from != conductor.SOUTH)
            {
                this.traverse(conductor, conductor.SOUTH);
            }
            if ( from != conductor.EAST)
            {
                this.traverse(conductor, conductor.EAST);
            }
            if ( from != conductor.WEST)
            {
                this.traverse(conductor, conductor.WEST);
            }

        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs after every Conductor's Awake has made its links two-way; only nodes connected to
        // this object's conductor at Start are registered, links made later are not picked up.
        Conductor start = this.GetComponent<Conductor>();
        this.traverse(null, start);
    }

    /// <summary>
    /// Providers go first so their energy reaches the grid before accumulators add theirs; an
    /// accumulator whose store is 0 sends nothing this frame.
    /// </summary>
    void LateUpdate()
    {

       if (this.dbglog) Debug.Log("---------------------------------- EnergyNetworkManager LateUpdate ----------------------------------");

       // provide power from all providers
       foreach (Conductor provider in this.providers)
       {
            provider.provide_to_all(provider.produce_amount);
       }
       
           
       foreach(Conductor acc in this.accumulators)
       {
           if (acc.accu.store > 0)
           {
                acc.provide_to_all(acc.produce_amount);
           }            
       }

    }
}
