/*
 * Gives lazy access to a single IMediator instance. With the SDK flag off, the first read of
 * Instance creates a MediatorProject, and later reads return that same object.
 */
using UnityEngine;

public static class Mediator
{
    private static IMediator _Mediator = null;
    private static bool m_IsMediatorSDKEnabled = false;

    public static IMediator Instance
    {
        get
        {
            if (_Mediator == null)
            {
                if (m_IsMediatorSDKEnabled)
                {
                    Debug.Log("Created MediatorSDK");
                }
                else
                {
                    Debug.Log("Created MediatorProject");
                    _Mediator = new MediatorProject();
                }
            }
            return _Mediator;
        }
    }
}
