using UnityEngine;

/// <summary>
/// Empty behaviour; both Unity callbacks do nothing, so attaching it only adds per-frame call
/// overhead.
/// </summary>
public class EventSystem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
