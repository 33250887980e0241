using UnityEngine;

#region Map Places

/// <summary>
/// Placeholder behaviour with empty Unity callbacks.
/// </summary>
public class SchoolController : MonoBehaviour
{

    #region Public Class Configs

    #endregion


    #region Initialize Config

    #endregion


    // Use this for initialization

    void Start()
    {

    }


    // Update is called once per frame

    void Update()
    {

    }


}

#endregion
