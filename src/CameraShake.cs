using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the main camera: jolts it through a few small random offsets around where it stands, then
/// takes the last offset off again.
/// </summary>
public class CameraShake : MonoBehaviour
{
    Vector3 offset;
    Coroutine shaking;

    /// <summary>
    /// nbShakes offsets of at most amplitude on x and y, shakesPerSecond of them a second: Shake(.075f, 5, 5f)
    /// shakes for one second.
    /// </summary>
    public void Shake(float amplitude, int nbShakes, float shakesPerSecond)
    {
        // A new shake replaces one still running, which first gives its offset back.
        if (shaking != null)
        {
            StopCoroutine(shaking);
            transform.position -= offset;
            offset = Vector3.zero;
        }
        shaking = StartCoroutine(ShakeCamera(amplitude, nbShakes, shakesPerSecond));
    }

    IEnumerator ShakeCamera(float amplitude, int nbShakes, float shakesPerSecond)
    {
        for (int i = 0; i < nbShakes; i++)
        {
            // The offset is added to where the camera stands, so a camera move during the shake still
            // arrives where it was going.
            transform.position -= offset;
            offset = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
            transform.position += offset;

            yield return new WaitForSeconds(1f / shakesPerSecond);
        }

        transform.position -= offset;
        offset = Vector3.zero;
        shaking = null;
    }
}
