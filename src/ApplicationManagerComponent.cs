/*
 * Bootstraps the application from a scene component. On Start it keeps the screen awake, keeps
 * running in the background, parents modules under this object and initializes the services
 * declared by each type in InstanceTypes, then disposes them again on quit. Losing focus is
 * relayed to the static OnApplicationFocusLost event.
 */
using System;
using Helpers.Modules;
using UnityEngine;

[AddComponentMenu("Application/ApplicationManager")]
public class ApplicationManagerComponent : MonoBehaviour
{
    private static ApplicationManagerComponent _instance;
    
    public static event Action OnApplicationFocusLost;   
    
    private static readonly Type[] InstanceTypes = new[] 
    { 
        typeof(_)
    };

    private void Start()
    {
        _instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        ModuleInitializator.Parent = transform;

        foreach (var instanceType in InstanceTypes)
        {
            ModuleInitializator.InitializeServices(instanceType, _instance);
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus && OnApplicationFocusLost != null)
        {
            OnApplicationFocusLost.Invoke();
        }
    }

    private void OnApplicationQuit()
    {
        foreach (var instanceType in InstanceTypes)
        {
            ModuleInitializator.DisposeServices(instanceType);
        }
    }

}
