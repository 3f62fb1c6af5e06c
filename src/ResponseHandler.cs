using UnityEngine;


public class ResponseHandler : MonoBehaviour
{
    /// <summary>
    /// Holds the response panel reference; the class has no behaviour of its own.
    /// </summary>
    public GameObject ResponsePanel;
    // Start is called before the first frame update
    void Start()
    {
        
    }

   
}
