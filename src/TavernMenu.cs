/*
 * Switches between the menu and an additively loaded tavern scene behind a fade to black.
 * OnTavernOpen fades out, and LoadTavern then either starts the first additive load or shows the
 * already loaded scene. When the load completes, OnSceneLoaded stores the scene root and
 * controller and displays the tavern. DisplayTavern swaps cameras, fog and ambient light, then
 * fades back in. OnTavernClose is bound to the tavern controller's exit event; it fades out and
 * hides the tavern again. The loader, root and controller are static, so a new instance's Awake
 * reuses them and rebinds the callbacks to itself.
 */
using UnityEngine;

public class TavernMenu : MonoBehaviour {
    public static LevelLoader _tavernLoader;
    static DynamicSceneController _tavernController;  
    public static GameObject _tavernRoot;

    public static bool IsTavernLoaded = false;

    Camera _menuCamera;
    Camera _mainCamera;
    Color _mainFogColor;
    float _mainFogStart;
    float _mainFogEnd;
    Color _mainFogLightColor;
	void Awake () 
	{	
        // Only the first instance looks up the loader by object name. If the scene is already
        // loaded, the exit event is rebound so it reaches this instance rather than an earlier
        // one.
        if (_tavernLoader == null)
        {
            _tavernLoader = GameObject.Find("TavernLoader").GetComponent<LevelLoader>();
        }
        else if (_tavernLoader.IsLevelLoaded)
        {
            _tavernController.SceneExitEvent = OnTavernClose;
        }

        _tavernLoader.SceneLoadedEvent = OnSceneLoaded;


        _menuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
        _mainCamera = Camera.main;


        // The menu fog and ambient light are captured here so SetTavernFog(false) can restore
        // them; this has to happen before tavern settings are applied.
        _mainFogColor = RenderSettings.fogColor;
        _mainFogStart = RenderSettings.fogStartDistance;
        _mainFogEnd = RenderSettings.fogEndDistance;
        _mainFogLightColor = RenderSettings.ambientLight;
	}


	// Update is called once per frame
	void Update () {
	
	}
	
	void SetTavernFog(bool enabled)
    {
        if (enabled)
        {
            RenderSettings.fogColor = new Color(41.0f / 255.0f, 48.0f / 255.0f, 64.0f / 255.0f);
            RenderSettings.fogStartDistance = 2.5f;
            RenderSettings.fogEndDistance = 7.5f;
            RenderSettings.ambientLight = new Color(20.0f / 255.0f, 28.0f / 255.0f, 53.0f / 255.0f);
        }
        else
        {
            RenderSettings.fogColor = _mainFogColor;
            RenderSettings.fogStartDistance = _mainFogStart;
            RenderSettings.fogEndDistance = _mainFogEnd;
            RenderSettings.ambientLight = _mainFogLightColor;
        }
    }

    void DisplayTavern(bool display)
    {
        // Both menu cameras are switched off while the tavern is shown, and back on when it is
        // hidden.
        _mainCamera.gameObject.SetActive(!display);
        _menuCamera.gameObject.SetActive(!display);
        _tavernRoot.gameObject.SetActive(display);
        SetTavernFog(display);
        // Each swap ends with a fade whose callback removes the fade system through
        // CameraFade.Die.
        CameraFade.StartAlphaFade(Color.black, true, 1f, 0.1f, RemoveFadeSystem);
    }

    void RemoveFadeSystem()
    {
        CameraFade.Die();
    }

    void LoadTavern()
    {
        // The loaded flag is set when the load is requested, so every later open goes straight to
        // DisplayTavern.
        if (!IsTavernLoaded)
        {
            _tavernLoader.LoadAdditive();
            IsTavernLoaded = true;
        }
        else
        {
            DisplayTavern(true);
        }
	}

    void UnloadTavern()
    {
        DisplayTavern(false);
    }

    public void OnTavernOpen()
    {
        CameraFade.StartAlphaFade(Color.black, false, 1f, 0.1f, LoadTavern);
    }

    public void OnSceneLoaded()
    {
        _tavernRoot = _tavernLoader.LoadedLevelRoot;
        _tavernController = _tavernRoot.GetComponentInChildren<DynamicSceneController>();
        _tavernController.SceneExitEvent = OnTavernClose;
        DisplayTavern(true);        
    }

    public void OnTavernClose()
    {
        CameraFade.StartAlphaFade(Color.black, false, 1f, 0.1f, UnloadTavern);
    }

    

}
