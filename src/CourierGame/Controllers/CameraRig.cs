/*
 * Keeps a rig trailing a followed transform each frame after other updates. Position eases toward
 * the target with separate horizontal and vertical speeds, and yaw turns toward the target's
 * flattened heading. When IsCameraRig is set, the new pose is first held in the predicted fields.
 * Horizontal input then adds a sideways shift and yaw to a compensation child. The camera collider
 * receives the resulting points before any transform is written.
 */
using UnityEngine;

namespace CourierGame.Controllers
{
    public class CameraRig : MonoBehaviour
    {
        /// <summary>
        /// When false, the follow pose is written straight to this transform, and the compensation
        /// and collider correction are skipped.
        /// </summary>
        [HideInInspector] public bool IsCameraRig = true;
        [SerializeField] CameraRigConfig _config;
        [SerializeField] CameraCollider _cameraCollider;
        [SerializeField] Transform _followTransform;
        [SerializeField] Transform _wheelingCompensationTransform;
        
        Vector3 _predictedPosition;
        Quaternion _predictedRotation;
        Vector3 _predictedWheelingCompensationPosition;
        Vector3 _predictedWheelingCompensationLocalPosition; 
        Quaternion _predictedWheelingCompensationRotation;
        Quaternion _predictedWheelingCompensationLocalRotation;
        
        /// <summary>
        /// Move must run last: it reads the predicted pose, and the compensation step reads the
        /// local pose that Move then overwrites.
        /// </summary>
        void LateUpdate()
        {
            UpdatePosition();
            UpdateRotation();
            
            if (IsCameraRig)
            {
                UpdateWheelingCompensation();
                Move();
            }
        }
        
        void UpdatePosition()
        {
            Vector3 xzResult = new Vector3(_followTransform.position.x, transform.position.y, _followTransform.position.z);
            // Lerp clamps speed times deltaTime to 0..1, so with speed 5 at 0.02 s each frame
            // closes 10% of the remaining XZ gap.
            Vector3 xzLerpResult = Vector3.Lerp(transform.position, xzResult, _config.followPositionXZSpeed * Time.deltaTime);
            Vector3 yResult = new Vector3(transform.position.x, _followTransform.position.y, transform.position.z);
            Vector3 yLerpResult = Vector3.Lerp(transform.position, yResult, _config.followPositionYSpeed * Time.deltaTime);
            
            if (IsCameraRig)
                _predictedPosition = new Vector3(xzLerpResult.x, yLerpResult.y, xzLerpResult.z);
            else
                transform.position = new Vector3(xzLerpResult.x, yLerpResult.y, xzLerpResult.z);
        }

        void UpdateRotation()
        {
            // Projecting onto the ground plane keeps only the heading, so the rig yaws but never
            // pitches or rolls.
            Quaternion result = Quaternion.LookRotation(Vector3.ProjectOnPlane(_followTransform.forward, Vector3.up), Vector3.up);
            
            if (IsCameraRig)
                _predictedRotation = Quaternion.Slerp(transform.rotation, result, _config.followRotationSpeed * Time.deltaTime);
            else
                transform.rotation = Quaternion.Slerp(transform.rotation, result, _config.followRotationSpeed * Time.deltaTime);
        }
        
        void UpdateWheelingCompensation()
        {
            float value = PlayerInput.GetValue<float>(PlayerActions.CameraRigHorizontal);
            // Input from -1 to 1 maps to t from 0 to 1, clamped. Input 0 gives t 0.5 and so zero
            // offset and angle, while input 1 gives the full offset and angle.
            var t = Mathf.InverseLerp(-1f, 1f, value);
            
            // Нарезка позиции
            float positionResult = Mathf.Lerp(-1 * _config.wheelingCompensationOffset, _config.wheelingCompensationOffset, t);
            _predictedWheelingCompensationLocalPosition = Vector3.Lerp(_wheelingCompensationTransform.localPosition, (Vector3.right * positionResult), _config.wheelingCompensationSpeed * Time.deltaTime);
            
            // Нарезка ротации
            float rotationResult = Mathf.LerpAngle(-1 * _config.wheelingCompensationAngle, _config.wheelingCompensationAngle, t);
            _predictedWheelingCompensationLocalRotation = Quaternion.Slerp(_wheelingCompensationTransform.localRotation, Quaternion.Euler(0f, rotationResult, 0f), _config.wheelingCompensationSpeed * Time.deltaTime);
        }
        
        void Move()
        {
            _predictedWheelingCompensationPosition = (_predictedRotation * _predictedWheelingCompensationLocalPosition) + _predictedPosition;
            _predictedWheelingCompensationRotation = _predictedRotation * _predictedWheelingCompensationLocalRotation;
            
            // The compensation transform needs a child that has its own child, or GetChild throws.
            // Their world positions, taken from the predicted pose, go to the collider as start
            // and target.
            var colliderPosition = (_predictedWheelingCompensationRotation * _wheelingCompensationTransform.GetChild(0).localPosition) + _predictedWheelingCompensationPosition;
            var colliderTargetPosition = (_predictedWheelingCompensationRotation * _wheelingCompensationTransform.GetChild(0).localRotation * _wheelingCompensationTransform.GetChild(0).GetChild(0).localPosition) + colliderPosition;
            _cameraCollider.CameraCorrection(colliderPosition, colliderTargetPosition);
            
            // Local Y is kept, and roll is zeroed when the rotation is applied.
            _wheelingCompensationTransform.localPosition = new Vector3(_predictedWheelingCompensationLocalPosition.x, _wheelingCompensationTransform.localPosition.y, _predictedWheelingCompensationLocalPosition.z);
            Vector3 eulerAngles = _predictedWheelingCompensationLocalRotation.eulerAngles;
            eulerAngles.z = 0f;
            _wheelingCompensationTransform.localEulerAngles = eulerAngles;
            
            transform.SetPositionAndRotation(_predictedPosition, _predictedRotation);
        }
    }
}
