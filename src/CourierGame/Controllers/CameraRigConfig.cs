/*
 * Asset of tuning values for the camera rig, created from the Assets menu. The speeds are
 * multiplied by Time.deltaTime and used as per-frame lerp fractions.
 */
using UnityEngine;

namespace CourierGame.Controllers
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Courier Game/Create new Camera Rig Config")]
    public class CameraRigConfig : ScriptableObject
    {
        [Header("Follow")] 
        [SerializeField, Range(0f, 10f)] 
        public float followPositionXZSpeed;
        
        [SerializeField, Range(0f, 10f)] 
        public float followPositionYSpeed;
        
        [SerializeField, Range(0f, 10f)] 
        public float followRotationSpeed;
        
        /// <summary>
        /// Angle is the yaw in degrees, and offset the sideways local shift, reached at full
        /// horizontal input.
        /// </summary>
        [Space(20)]
        [Header("Wheeling compensation")] 
        [SerializeField, Range(0f, 90f)] 
        public float wheelingCompensationAngle;
        
        [SerializeField, Range(0f, 10f)] 
        public float wheelingCompensationOffset;
        
        [SerializeField, Range(0f, 10f)] 
        public float wheelingCompensationSpeed;
    }
}
