// A plain stand-in for Cinemachine 2 (namespace Cinemachine): virtual cameras and their components
// are plain behaviours; a virtual camera with a Follow target centres the main camera on it.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        // The target the main camera centres on, as the scene sets it.
        public Transform Follow { get; set; }

        void LateUpdate()
        {
            Camera camera = Camera.main;
            if (Follow != null && camera != null)
            {
                camera.transform.position = new Vector3(Follow.position.x, Follow.position.y, camera.transform.position.z);
            }
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }
    }
}
