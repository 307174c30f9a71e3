/*
 * Controls pausing, resuming and networked level restarts. Start records the active scene's name
 * and pauses at once. OnNetworkSpawn subscribes to scene events, which store the scene the server
 * loaded and log progress. OnResume either resumes or, after SetShouldReset, restarts. A restart
 * runs only on the server: it unloads the tracked scene, reloads the level through the network
 * scene manager, and then each client shuts down networking, reloads the scene locally and pauses
 * again.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : NetworkBehaviour
{
    string levelName;
    Scene m_LoadedScene;

    bool resetGame;

    public bool SceneIsLoaded
    {
        get
        {
            // m_LoadedScene is an invalid default until the server's LoadComplete event stores a
            // scene.
            if (m_LoadedScene.IsValid() && m_LoadedScene.isLoaded)
            {
                return true;
            }
            return false;
        }
    }

    [SerializeField]
    public bool shouldReset
    {
        get { return resetGame; }
        set{ resetGame = value; }
    }

    // Start is called before the first frame update
    void Start()
    {
        levelName = SceneManager.GetActiveScene().name;
        PauseGame();
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        NetworkManager.SceneManager.OnSceneEvent += SceneManager_OnSceneEvent;
    }

    private void SceneManager_OnSceneEvent(SceneEvent sceneEvent)
    {
        var clientOrServer = sceneEvent.ClientId == NetworkManager.ServerClientId ? "server" : "client";
        switch (sceneEvent.SceneEventType)
        {
            case SceneEventType.LoadComplete:
                {
                    // Only the server's own load completion updates the tracked scene; client
                    // completions are just logged.
                    if (sceneEvent.ClientId == NetworkManager.ServerClientId)
                    {
                        m_LoadedScene = sceneEvent.Scene;
                    }
                    Debug.Log($"Loaded the {sceneEvent.SceneName} scene on " +
                              $"{clientOrServer}-({sceneEvent.ClientId}).");
                }
                break;
            case SceneEventType.UnloadComplete:
                {
                    Debug.Log($"Unloaded the {sceneEvent.SceneName} scene on " +
                              $"{clientOrServer}-({sceneEvent.ClientId}).");
                }
                break;
            case SceneEventType.LoadEventCompleted:
            case SceneEventType.UnloadEventCompleted:
                {
                    var loadUnload = sceneEvent.SceneEventType == SceneEventType.LoadEventCompleted ? "Load" : "Unload";
                    Debug.Log($"{loadUnload} event completed for the following client " +
                        $"identifiers:({sceneEvent.ClientsThatCompleted})");

                    if (sceneEvent.ClientsThatTimedOut.Count > 0)
                    {
                        Debug.LogWarning($"{loadUnload} event timed out for the following client " +
                           $"identifiers:({sceneEvent.ClientsThatTimedOut})");
                    }
                }
                break;
        }
    }


    /// <summary>
    /// The reset flag is never cleared here; a reload builds a fresh GameManager with resetGame
    /// false.
    /// </summary>
    public void OnResume()
    {
        if(resetGame)
        {
            RestartLevel();
        }
        else
        {
            ResumeGame();
        }
    }

    public void SetShouldReset()
    {
        resetGame = true;
    }

    public void PauseGame()
    {
        // A zero time scale also freezes physics, WaitForSeconds and Invoke delays, such as the
        // enemy jump and hit-reset timers.
        Time.timeScale = 0f; //esto pausa a los jugadores
        AudioListener.pause = true; //esto corta el audio
        Cursor.lockState = CursorLockMode.None; //esto muestra el mouse
        Debug.Log(Cursor.lockState);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        
        Cursor.lockState = CursorLockMode.Locked; //esto oculta el mouse
    }

    public void UnloadScene()
    {
        // Unloads only on a spawned server with a loaded tracked scene; in every other case it
        // returns without logging.
        if(!IsServer || !IsSpawned || !m_LoadedScene.IsValid() || !m_LoadedScene.isLoaded)
        {
            return;
        }

        var sceneUnload = NetworkManager.SceneManager.UnloadScene(m_LoadedScene);
        CheckStatus(sceneUnload, false);
    }

    void CheckStatus(SceneEventProgressStatus status, bool isLoading = true)
    {
        var sceneEventAction = isLoading ? "load" : "unload";
        // Only Started counts as success; any other status is logged as a warning with the action
        // and level name.
        if (status != SceneEventProgressStatus.Started)
        {
            UnityEngine.Debug.LogWarning($"Failed to {sceneEventAction} {levelName} with" +
                $" a {nameof(SceneEventProgressStatus)}: {status}");
            return;
        }
    }

    public void RestartLevel()
    {
        // Clients calling this do nothing; levelName is empty only if Start has not run.
        if(IsServer && !string.IsNullOrEmpty(levelName))
        {
            RestartLevelServerRpc();
        }
    }

    [ServerRpc]
    void RestartLevelServerRpc()
    {
        UnloadScene();
        NetworkManager.SceneManager.LoadScene(levelName, LoadSceneMode.Single);

        // Sent after the server has issued its unload and load requests, so clients reset after
        // the server has begun.
        RestartLevelClientRpc();
    }

    [ClientRpc]
    void RestartLevelClientRpc()
    {
        // Each receiving instance, including the host, shuts down networking, reloads the level
        // locally and pauses.
        NetworkManager.Singleton.Shutdown(false);
        
        SceneManager.LoadScene(levelName, LoadSceneMode.Single);

        PauseGame();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
