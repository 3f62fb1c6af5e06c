/*
 * Restyles the striker it is attached to for the selected power-up. On enable it subscribes to the
 * power-up selected and power-up ended events. A selection starts a coroutine that waits for the
 * end of the frame, then applies one of seven setups. Each setup sets the material, texture,
 * boomerang child visibility and object name through SetPowerUp, and the mass, angular drag and
 * collider physics material through AddSpeciality. On disable it returns to the default look and
 * unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUps : BroadcasterAndReciever
{

    public Texture striker_default;
    public Texture speedy;
    public Texture jumping;
    public Texture metal;
    public Texture bouncy;
    public Texture magic;
    public Texture bomberRang_tex;
    public Material bomberRang;
    public Material toon_basic;
    public PhysicMaterial bouncy_mat;
    public PhysicMaterial metal_mat;
    public PhysicMaterial zeroFriction_mat;
    public PhysicMaterial maxfriction_mat;
    public PhysicMaterial rubber_mat;
    /// <summary>
    /// Holds the selection lambda so that OnDisable can remove that same delegate; it is
    /// overwritten with a new lambda on each enable.
    /// </summary>
    UnityEngine.Events.UnityAction<string> _onPowerUpSelectedAction;
    
    /// <summary>
    /// Listeners are added on every enable and removed on disable.
    /// </summary>
    private void OnEnable()
    {
        SubscribeToEvents();
    }

    /// <summary>
    /// Empty and without base.Start; listeners are added in OnEnable instead.
    /// </summary>
    protected override void Start()
    {
        
    }

    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        EventSys.OnPowerUpSeleted.AddListener(_onPowerUpSelectedAction = Name => {
            StartCoroutine(ChooseRequiredPowerUp(Name));
        });
        EventSys.OnPowerUpEnd.AddListener(DefaultKancha);
    }

    IEnumerator ChooseRequiredPowerUp(string Name)
    {
        yield return new WaitForEndOfFrame();
        switch (Name)
        {
            case "bouncy":
                SpawnbouncyKancha();
                break;
            
            case "metal":
                SpawnMetalKancha();
                break;
            
            case "speedy":
                SpawnSpeedyKancha();
                break;
            
            case "jumping":
                SpawnJumpingKancha();
                break;
            
            case "bomberrang":
                SpawnBomberRangKancha();
                break;
            
            case "magic":
                SpawnMagicKancha();
                break;
            
            case "defaultkancha":
                DefaultKancha();
                break;

            // Any unrecognised name falls back to the default striker.
            default:
                DefaultKancha();
                break;
        } 
    }

    private void SpawnBomberRangKancha()
    {
        SetPowerUp(bomberRang, bomberRang_tex, true, "bomberrang");
        AddSpeciality(2f,2.5f,null);
        
    }

    private void SpawnSpeedyKancha()
    {
        SetPowerUp(toon_basic, speedy, false, "speedy");
        AddSpeciality(2f,2.5f,zeroFriction_mat);
    }

    private void SpawnMetalKancha()
    {
        SetPowerUp(toon_basic, metal, false,"metal");
        AddSpeciality(10f,2.5f,metal_mat);
    }
    
    private void SpawnbouncyKancha()
    {
        SetPowerUp(toon_basic, bouncy, false,"bouncy");
        // Bouncy is the only setup that lowers angular drag, to 1, and pairs it with the rubber
        // physics material; metal is the only one heavier than 2, at mass 10.
        AddSpeciality(2f,1f,rubber_mat);
    }

    private void SpawnMagicKancha()
    {
        SetPowerUp(toon_basic, magic, false,"magic");
        AddSpeciality(2f,2.5f,null);
    }
    
    private void SpawnJumpingKancha()
    {
        SetPowerUp(toon_basic, jumping, false,"jumping");
        AddSpeciality(2f,2.5f,null);
    }

    public void DefaultKancha()
    {
        SetPowerUp(toon_basic, striker_default, false,"defaultkancha");
        AddSpeciality(2f,2.5f,null);
        // Besides restoring the look, this clears the selected striker in GameContants.
        GameContants.selectedStrikerKancha = null;
    }



    private void SetPowerUp(Material material, Texture texture, bool boomerangIsActive, string Name)
    {
        // Setting sharedMaterial first and then reading material gives the renderer its own copy
        // of that material, so the texture change does not alter the shared asset. The boomerang
        // setup keeps bomberRang as it is and ignores the texture argument.
        gameObject.GetComponent<Renderer>().sharedMaterial = material;
        if(!boomerangIsActive)
        {
            gameObject.GetComponent<Renderer>().material.mainTexture = texture;
        }
        // Requires a child named boomerang_mesh; without it, Find returns null and this line
        // throws.
        gameObject.transform.Find("boomerang_mesh").gameObject.SetActive(boomerangIsActive);
        gameObject.name = Name;
    }

    private void AddSpeciality(float mass, float angularDrag, PhysicMaterial material)
    {
        SphereCollider sphCollider = gameObject.GetComponent<SphereCollider>();
        Rigidbody rBody = gameObject.GetComponent<Rigidbody>();
        rBody.mass = mass;
        rBody.angularDrag = angularDrag;
        // A null material leaves the collider on the default physics material.
        sphCollider.sharedMaterial = material;
    }

    private void OnDisable()
    {
        try
        {
            // Resets the striker before unsubscribing; an exception, such as one from a manager
            // already destroyed while the scene unloads, is only logged.
            DefaultKancha();
            UnitySingleton<GameManagerController>.Instance.ChangeTrailRenderer("defaultkancha");
           EventSys.OnPowerUpSeleted.RemoveListener(_onPowerUpSelectedAction);
           EventSys.OnPowerUpEnd.RemoveListener(DefaultKancha);
        }
        catch (System.Exception)
        {
            Debug.Log("Scene Is Destroy I Understand!");
        }
    }
}
