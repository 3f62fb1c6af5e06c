using UnityEngine;

/// <summary>
/// Set damaged to show the flash colour. Update clears it every frame, so one set gives a
/// single-frame flash that then fades.
/// </summary>
public class PlayerMissedEffect : MonoBehaviour {
    SpriteRenderer damageImage;                        
    public float flashSpeed = 5f;                           
    public Color flashColour = new Color(1f, 0f, 0f, 0.1f);
    public bool damaged;    

    void Start ()
    {
        damageImage = GetComponent<SpriteRenderer>();
    }


    void  Update ()
    {
        // The fade eases out: each frame closes flashSpeed * deltaTime of the remaining gap, about
        // 8% at 5 and 60 fps.
        if(damaged)
        {
            // ... set the colour of the damageImage to the flash colour.
            damageImage.color = flashColour;
        }
        else
        {
            // ... transition the colour back to clear.
            damageImage.color = Color.Lerp (damageImage.color, Color.clear, flashSpeed * Time.deltaTime);
        }
        
        // Reset the damaged flag.
        damaged = false;
    }
}
