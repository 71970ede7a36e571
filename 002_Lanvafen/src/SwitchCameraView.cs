/*
 * Callback signature for camera view changes, receiving the previous view and the new one.
 */
using UnityEngine;


    public delegate void SwitchCameraView(CameraView lastView, CameraView currentView);
