using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the main camera: moves it through a few small random offsets around where it stands, then
/// back to where it stands.
/// </summary>
public class CameraShake : MonoBehaviour
{
    Vector3 offset;
    Coroutine shaking;

    /// <summary>
    /// nbShakes offsets of at most amplitude on x and y, each reached at speed units per second:
    /// Shake(.075f, 5, 5f) is over in about ten frames.
    /// </summary>
    public void Shake(float amplitude, int nbShakes, float speed)
    {
        // A new shake replaces one still running, which first gives its offset back.
        if (shaking != null)
        {
            StopCoroutine(shaking);
            transform.position -= offset;
            offset = Vector3.zero;
        }
        shaking = StartCoroutine(ShakeCamera(amplitude, nbShakes, speed));
    }

    IEnumerator ShakeCamera(float amplitude, int nbShakes, float speed)
    {
        for (int i = 0; i <= nbShakes; i++)
        {
            // The last target is no offset at all, which puts the camera back.
            Vector3 target = Vector3.zero;
            if (i < nbShakes)
            {
                target = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
            }

            // Only the offset is moved, on top of where the camera stands, so a camera move during the
            // shake still arrives where it was going.
            while (offset != target)
            {
                transform.position -= offset;
                offset = Vector3.MoveTowards(offset, target, speed * Time.deltaTime);
                transform.position += offset;
                yield return null;
            }
        }

        shaking = null;
    }
}
