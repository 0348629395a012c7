/*
 * Renders weather and falling-particle effects each frame from public settings. Awake captures the
 * scene's ambient color and the directional light's color and intensity as a baseline. LateUpdate
 * scales that baseline per WeatherType, adds a decaying thunder flash, scrolls a projected cloud
 * texture in Normal weather, and keeps the rain or fall particles in front of the camera. Pause
 * freezes LateUpdate and pauses playing particles, and Resume undoes both.
 */
using UnityEngine;

/// <summary>
/// 게임 환경별 연출 수행, 기상환경
/// </summary>
public class AmbientEffectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one returned.
    /// </summary>
    public static AmbientEffectManager Instance { get; private set; }

    public enum WeatherType
    {
        Normal,
        Rainy,
        Drought,
        Cloudy,
    }

    public enum FallType
    {
        None,
        Leaf,
        Sakura,
        Snow,
    }

    [SerializeField]
    private ParticleSystem aeRainLine;

    [SerializeField]
    private ParticleSystem aeRainRing;

    [SerializeField]
    private ParticleSystem aeLeafFall;

    [SerializeField]
    private ParticleSystem aeSakuraFall;

    [SerializeField]
    private ParticleSystem aeSnowFall;

    [SerializeField]
    private GameObject prSkyCloud;

    public WeatherType weather = WeatherType.Normal;

    public FallType fallType = FallType.None;

    public bool isSkyCloud = default(bool);

    public Vector2 skyCloudSpeed = new Vector2(0, 0.5f);

    public bool isThunder = default(bool);

    public float thunderInterval = 2.0f;

    private float nextThunderTime;

    /// <summary>
    /// Extra intensity added to the directional light; it is set to 1 on a flash and decayed every
    /// frame.
    /// </summary>
    private float thunderLightPower;

    private Vector2 skyCloudOffset = Vector2.one;

    private Color ambientLightColor;

    private Color directionalLightColor;

    private float directionalLightIntensity;

    private Light directionalLight = null;

    private Material skyCloudMat;

    private bool isPause;

    private void Awake()
    {
        Instance = this;
        // The baseline is captured once, so each frame multiplies the original values instead of
        // compounding the previous frame's result.
        ambientLightColor = RenderSettings.ambientLight;

        // Without an object of this exact name, LateUpdate skips the lighting and thunder changes.
        GameObject target = GameObject.Find("Directional light");
        if (target != null)
        {
            directionalLight = target.GetComponent<Light>();

            directionalLightColor = directionalLight.color;
            directionalLightIntensity = directionalLight.intensity;
        }

        skyCloudMat = prSkyCloud.GetComponent<Projector>().material;
    }

    private void LateUpdate()
    {
        if (isPause)
        {
            return;
        }

        Color color = Color.white;
        float intensity = 1.0f;

        switch (weather)
        {
            case WeatherType.Cloudy:
                aeRainLine.gameObject.SetActive(false);
                RenderSettings.ambientLight = ambientLightColor * 0.7f;
                color = directionalLightColor;
                intensity = directionalLightIntensity * 0.7f;
                break;
            case WeatherType.Drought:
                aeRainLine.gameObject.SetActive(false);
                RenderSettings.ambientLight = ambientLightColor * 0.5f;
                color = directionalLightColor;
                // Intensity oscillates with a period of about 6.3 seconds; with a baseline of 1.0
                // it swings between 1.7 and 2.3.
                intensity = directionalLightIntensity * (2.0f + Mathf.Sin(Time.time) * 0.3f);
                break;
            case WeatherType.Rainy:
                aeRainLine.gameObject.SetActive(true);
                // Places the rain 30 units ahead along the camera's view and 7 units back along
                // the rain system's own forward axis, so it follows the camera.
                aeRainLine.transform.position = Camera.main.transform.position + aeRainLine.transform.forward * -7.0f + Camera.main.transform.forward * 30.0f;
                RenderSettings.ambientLight = ambientLightColor * 0.5f;
                color = directionalLightColor;
                intensity = directionalLightIntensity * 0.5f;
                break;
            default:
                aeRainLine.gameObject.SetActive(false);
                RenderSettings.ambientLight = ambientLightColor;
                color = directionalLightColor;
                intensity = directionalLightIntensity;
                break;
        }

        if (directionalLight != null)
        {
            if (isThunder)
            {
                if (Time.time > nextThunderTime)
                {
                    thunderLightPower = 1.0f;
                    // With thunderInterval 2 the next flash comes 2 to 6 seconds later. One time
                    // in ten that gap is shortened to 0.1 to 0.2 seconds, giving a quick double
                    // flash.
                    nextThunderTime = Time.time + Random.Range(1.0f, 3.0f) * thunderInterval;

                    if (Random.value < 0.1f)
                    {
                        nextThunderTime = Time.time + Random.Range(0.1f, 0.2f);
                    }
                }
            }
            directionalLight.color = color;
            directionalLight.intensity = intensity + thunderLightPower;
        }
        // Lerping toward 0 by deltaTime * 5 keeps about 92% of the flash per frame at 60 frames
        // per second, so it mostly fades within half a second.
        thunderLightPower = Mathf.Lerp(thunderLightPower, 0, Time.deltaTime * 5.0f);
       
        if (weather == WeatherType.Normal && isSkyCloud)
        {
            prSkyCloud.SetActive(true);
            // The offset grows with Time.time, so with the default speed (0, 0.5) the texture
            // scrolls 0.05 per second along v.
            skyCloudMat.mainTextureOffset = skyCloudSpeed * Time.time * 0.1f;
            prSkyCloud.transform.position = GetFocusPoint();
        }
        else
        {
            prSkyCloud.SetActive(false);
        }

        // Exactly one fall system is active for Leaf, Sakura or Snow, and none for None.
        switch (fallType)
        {
            case FallType.Leaf:
                aeLeafFall.transform.position = Camera.main.transform.position + aeLeafFall.transform.forward * -7.0f + Camera.main.transform.forward * 30.0f;
                aeLeafFall.gameObject.SetActive(true);
                aeSakuraFall.gameObject.SetActive(false);
                aeSnowFall.gameObject.SetActive(false);
                break;

            case FallType.Sakura:
                aeSakuraFall.transform.position  = Camera.main.transform.position + aeSakuraFall.transform.forward * -7.0f + Camera.main.transform.forward * 30.0f;
                aeSakuraFall.gameObject.SetActive(true);
                aeLeafFall.gameObject.SetActive(false);
                aeSnowFall.gameObject.SetActive(false);
                break;

            case FallType.Snow:
                aeSnowFall.transform.position = Camera.main.transform.position + aeSnowFall.transform.forward * -7.0f + Camera.main.transform.forward * 30.0f;
                aeSnowFall.gameObject.SetActive(true);
                aeLeafFall.gameObject.SetActive(false);
                aeSakuraFall.gameObject.SetActive(false);
                break;

            default:
                aeSnowFall.gameObject.SetActive(false);
                aeLeafFall.gameObject.SetActive(false);
                aeSakuraFall.gameObject.SetActive(false);
                break;
        }
    }

    private void OnDisable()
    {
        // Clears the scroll offset that LateUpdate left on the projector material.
        skyCloudMat.mainTextureOffset = Vector2.zero;
    }

    #region 투영 계산
    public Vector3 GetFocusPoint(float flatY = 0)
    {
        // Intersects the camera's forward ray with the horizontal plane y = flatY. l is the
        // vertical distance to the plane, and side is the ray's vertical rate, kept at least 0.01
        // in size so the division never divides by zero. Camera at y 20 with forward.y -0.5 gives
        // l -20 and length 40.
        float l = flatY - Camera.main.transform.position.y;
        float side = Camera.main.transform.forward.y;
        side = side > 0 ? Mathf.Max(side, 0.01f) : Mathf.Min(side, -0.01f);
        float length = l / side;
        return Camera.main.transform.position + Camera.main.transform.forward * length;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(GetFocusPoint(), 10);
    }
    #endregion

    /// <summary>
    /// environment 이펙트 정지
    /// </summary>
    public void Pause()
    {
        // Setting isPause stops LateUpdate, so lights, positions and active flags hold their last
        // values.
        isPause = true;

        if (aeRainLine.isPlaying)
        {
            aeRainLine.Pause();
        }

        if (aeRainRing.isPlaying)
        {
            aeRainRing.Pause();
        }

        if (aeLeafFall.isPlaying)
        {
            aeLeafFall.Pause();
        }

        if (aeSakuraFall.isPlaying)
        {
            aeSakuraFall.Pause();
        }

        if (aeSnowFall.isPlaying)
        {
            aeSnowFall.Pause();
        }
    }

    /// <summary>
    /// environment 이펙트 재개
    /// </summary>
    public void Resume()
    {
        isPause = false;

        // Only systems that were paused are played again; stopped systems stay stopped.
        if (aeRainLine.isPaused)
        {
            aeRainLine.Play();
        }

        if (aeRainRing.isPaused)
        {
            aeRainRing.Play();
        }

        if (aeLeafFall.isPaused)
        {
            aeLeafFall.Play();
        }

        if (aeSakuraFall.isPaused)
        {
            aeSakuraFall.Play();
        }

        if (aeSnowFall.isPaused)
        {
            aeSnowFall.Play();
        }
    }
}
