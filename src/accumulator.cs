/*
 * Keeps an integer store of energy against capacity, mirrors the level on the child meshes "fill"
 * and "nofill", and plays charge and discharge sounds. Conductor calls receive and provide.
 * provide sets a flag that the next Update reads and then clears, so the discharge sound keeps
 * looping while energy is drawn every frame and stops on the first Update after a frame without a
 * draw.
 */
using UnityEngine;

public class Accumulator : MonoBehaviour
{
    Conductor conductor;
    public int store;
    public int capacity = 300;

    public AudioSource sfx_discharge;
    public AudioSource sfx_charge;

    Transform fill;
    Transform nofill;

    private int num_updates = 0;
    private bool provides = true;

    // Use this for initialization
    void Awake()
    {
        this.conductor = this.GetComponent<Conductor>();
        this.fill = transform.Find("fill");
        this.nofill = transform.Find("nofill");
        this.update_fill();

        if(sfx_charge != null)
        {
            // Assigned AudioSources are cloned as children of this object, so the clones are what
            // get played here.
            sfx_charge = Instantiate(sfx_charge, this.transform);
        }
        if(sfx_discharge != null)
        {
            sfx_discharge = Instantiate(sfx_discharge, this.transform);
        }
    }

    void Update()
    {
       
        // play the discharge sound while energy is provided
        if (this.provides)
        {
            if (sfx_discharge != null && !sfx_discharge.isPlaying)
            {
                sfx_discharge.Play();
            }
        }
        else
        {
            if (sfx_discharge != null)
            {
                sfx_discharge.Stop();
            }
        }
        this.provides = false;
    }

    public void update_fill()
    {
        
        // The float cast keeps the ratio from being truncated: store 150 of 300 gives 0.5, so fill
        // and nofill are each scaled to 0.5 on z.
        float percent = (float)this.store / this.capacity;

        if (this.fill != null)
        {
            // update indicator
            Vector3 _scale = this.fill.localScale;
            _scale.z = percent;
            this.fill.localScale = _scale;

            // hide mesh, if too small
            if(_scale.z < 0.001f)
            {  
                this.fill.gameObject.SetActive(false);
            }
            else
            {
                this.fill.gameObject.SetActive(true);
            }
        }

        if (this.nofill != null)
        {
            // update indicator
            Vector3 _scale = this.nofill.localScale;
            _scale.z = 1f - percent;
            this.nofill.localScale = _scale;

            // hide mesh, if too small
            if (_scale.z < 0.001f)
            {
                this.nofill.gameObject.SetActive(false);
            }
            else
            {
                this.nofill.gameObject.SetActive(true);
            }
        }
    }

    // recieve an amount
    public void receive(int amount)
    {
        

        // The sound fires only when the store before adding exactly equals 0, capacity/3 or
        // 2*capacity/3 (0, 100, 200 for 300), so amounts that step over these marks play nothing;
        // an AudioSource on this object wins over sfx_charge.
        if (this.store == 0 || this.store == this.capacity / 3 || this.store == 2 * this.capacity / 3 )
        {
            AudioSource _sfx = this.GetComponent<AudioSource>();
            if (_sfx != null)
            {
                _sfx.Play();
            }
            else
            {
                if(sfx_charge != null)
                {
                    sfx_charge.Play();
                }
            }

             
        }

        // No clamp here; Conductor checks that store is below capacity before calling receive.
        this.store += amount;
        this.update_fill();
    }
    // provide an amount
    public void provide(int amount)
    {
        this.provides = true;
        this.store -= amount;
        this.update_fill();
    }
}
