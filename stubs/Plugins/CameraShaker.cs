// Small working replacement for the EZCameraShake plug-in's CameraShaker, written from its one caller:
// ShakeOnce offsets the local position of the camera it sits on, fading in and out, then puts it back.
using System.Collections;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        void Awake()
        {
            Instance = this;
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            StartCoroutine(Shake(magnitude, roughness, fadeInTime, fadeOutTime));
        }

        IEnumerator Shake(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Vector3 rest = transform.localPosition;
            // Roughness is how many swings a second; the offset is a hundredth of the magnitude at most.
            for (float t = 0; t < fadeInTime + fadeOutTime; t += Time.deltaTime)
            {
                float strength = t < fadeInTime ? t / fadeInTime : 1 - (t - fadeInTime) / fadeOutTime;
                float phase = t * roughness * 2 * System.MathF.PI;
                transform.localPosition = rest + new Vector3(System.MathF.Sin(phase), System.MathF.Cos(phase * 1.3f), 0) * magnitude * 0.01f * strength;
                yield return null;
            }
            transform.localPosition = rest;
        }
    }
}
