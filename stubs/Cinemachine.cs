// Stand-in for the Cinemachine camera package: only the members this project calls, under its names.
// No camera is moved or drawn; the camera only keeps what it follows.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
    }
}
