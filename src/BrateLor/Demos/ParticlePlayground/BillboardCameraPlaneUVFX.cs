/*
 * Turns this object so its plane stays parallel to the main camera's view plane, rather than
 * rotating toward the camera's position.
 */
namespace BrateLor.Demos.ParticlePlayground
{
    using UnityEngine;

    public class BillboardCameraPlaneUVFX : MonoBehaviour
    {

        Transform cameraTransform;

        void Awake()
        {



        }

        // Use this for initialization
        void Start()
        {

            // Camera.main is read only once, so the object keeps following whichever camera was
            // main at startup.
            cameraTransform = Camera.main.transform;

        }

        void Update() 
        {

        }

        /// <summary>
        /// LateUpdate runs after every Update, so the orientation uses the camera's final direction
        /// for this frame.
        /// </summary>
        void LateUpdate()
        {

            //https://gamedev.stackexchange.com/questions/114347/unity-opengl-3d-billboarding-but-not-or-partially-facing-towards-the-camera
            transform.forward = -cameraTransform.forward;
        }


    }
}
