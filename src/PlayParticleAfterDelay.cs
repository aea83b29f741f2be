using UnityEngine;

/// <summary>
/// Restarts the particle system every time seconds. Clear drops the live particles so each burst
/// starts fresh. With time &lt;= 0 it restarts every frame.
/// </summary>
public class PlayParticleAfterDelay : MonoBehaviour
{
    public float time;
    private float timeLeft;

    // Start is called before the first frame update
    void Start()
    {
        timeLeft = time;
        GetComponent<ParticleSystem>().Clear();

        GetComponent<ParticleSystem>().Play();
    }

    // Update is called once per frame
    void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            GetComponent<ParticleSystem>().Clear();

            GetComponent<ParticleSystem>().Play();
            timeLeft = time;
        }


    }
}
