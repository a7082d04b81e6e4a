/*
 * Drives the main camera between the battle overview, an intro fly-in, a follow mode during
 * fighting and an edit pose. Awake picks a phone or tablet overview pose from the screen aspect
 * and creates two extra cameras. _moveLock stops the fly-in and the edit transitions from
 * overlapping. _firstMoveFinish is set once the fly-in or the move to the overview ends, and it
 * enables both the follow in Update and MoveToTargetPosition.
 */
using System;
using Battle.Controller;
using DG.Tweening;
using RenteNor.Singleton;
using UnityEngine;

namespace Camera
{
    public class CameraController : SingletonMonoBehaviour<CameraController>
    {
        /// <summary>
        /// Measured in pixels; Update compares the nearest soldier's distance to a screen edge
        /// against this value.
        /// </summary>
        public const float MIN_DISTANCE_TO_SCREEN_EDGE = 100f;

        private bool _moveLock = false;

        //最佳
        private Vector3 viewTroopPosition;          //初始战场中心观察位置
        private Vector3 viewTroopRotation;
        //普通phone
        private Vector3 viewTroopPositionNomal = new Vector3(4.8f, 30.9f, -22.8f);          //初始战场中心观察位置
        private Vector3 viewTroopRotationNomal = new Vector3(49.8f, -14.6f, 0f);
        //普通pad
        private Vector3 viewTroopPositionForPad = new Vector3(4.8f, 30.9f, -28f);           //初始战场中心观察位置
        private Vector3 viewTroopRotationForPad = new Vector3(49.8f, -14.6f, 0f);
        
        private Vector3 editTroopPosition = new Vector3(0, 30.63f, -14.4f);
        private Vector3 editTroopRotation = new Vector3(62.34f, 0f, 0f);


        /// <summary>
        /// Lower bound for _currentDistance in follow mode.
        /// </summary>
        private float distance = 25f;
        private float _currentDistance = 25f;
        private float moveSpeed = 20f;
        public Vector3 initPosition;
        public Quaternion initRotation;
        private bool _initialized = false;
        private Vector3 _targetPosition;
        private Vector3 _currentVelocity;
        private bool _firstMoveFinish = false;
        private bool _editMode = false;
        public bool EditMode => _editMode;
        private Vector3 _editSquadPosition = new Vector3(9.69f, 15.56f, -16.93f);
        private UnityEngine.Camera _offsetCamera;

        private float updateNearestDistanceInterval = 1f;

        void Awake()
        {
            var isPad = IsPad();
            viewTroopPosition = isPad ? viewTroopPositionForPad  : viewTroopPositionNomal;
            viewTroopRotation = isPad ? viewTroopRotationForPad  : viewTroopRotationNomal;
            // The pose is chosen before CreateOffsetCamera runs, because that method copies it.
            CreateEffectCamera();
            CreateOffsetCamera();
            
        }

        public bool IsPad()
        {
            // Height over width, rounded to two decimals; 1.5 or more counts as a phone. For
            // example, 1920/1080 gives 1.78 and returns false, while 2048/1536 gives 1.33 and
            // returns true.
            double hwRatio = Math.Round((float)Screen.height / (float)Screen.width,2);
            
         
            if ((float)hwRatio - (1.5f )>= 0 )  
            { 
                return false;
            }  
            else
            {
            	return true               ;
            } 
        }
        

        private void CreateEffectCamera()
        {
            GameObject cameraGo = new GameObject("EffectCamera");
            cameraGo.transform.position = new Vector3(-0.000001907349f, 1.729998f, -2.39f);
            UnityEngine.Camera effectCamera = cameraGo.AddComponent<UnityEngine.Camera>();
            // Clears nothing and has depth 10, so it draws only the Effect layer on top of what
            // lower-depth cameras have rendered.
            effectCamera.clearFlags = CameraClearFlags.Nothing;
            effectCamera.depth = 10;
            effectCamera.cullingMask = LayerMask.GetMask("Effect");

            DontDestroyOnLoad(cameraGo);
        }

        private void CreateOffsetCamera()
        {
            GameObject cameraGo = new GameObject("OffsetCamera");
            cameraGo.transform.position = this.viewTroopPosition;
            cameraGo.transform.localEulerAngles = this.viewTroopRotation;
            // Kept at the overview pose and used for the projections in MoveToTargetPosition.
            _offsetCamera = cameraGo.AddComponent<UnityEngine.Camera>();
            _offsetCamera.clearFlags = CameraClearFlags.Depth;
            _offsetCamera.depth = -5;
            _offsetCamera.cullingMask = LayerMask.GetMask("Nothing");
            _offsetCamera.fieldOfView = 71; //因为3d摄像机设置为71，这边目前没有独立参数进行配置，如果打开offsetCamera则需要进行相应的配置

            DontDestroyOnLoad(cameraGo);
        }

        public void Init()
        {
            // Captures the pose only on the first call, so later calls keep the original pose.
            if (_initialized) return;
            _initialized = true;
            initPosition = transform.position;
            initRotation = transform.rotation;
        }

        public void Reset()
        {
            Init();
            if (_initialized)
            {
                transform.position = initPosition;
                transform.rotation = initRotation;
            }

            _firstMoveFinish = false;
        }

        void Update()
        {
            if (!Global.Instance.loadAnimationInfoComplete) return;
            if (BattleController.Instance.Fighting && _firstMoveFinish)
            {
                // Refreshed at most once per interval. lastUpdateNearestDistanceTime starts at 0,
                // so the first refresh comes once Time.time passes 1 s.
                if (Time.time - lastUpdateNearestDistanceTime > updateNearestDistanceInterval)
                {
                    nearestDistanceToScreen = BattleController.Instance.FindSoldierNearestDistanceToScreen();
                    lastUpdateNearestDistanceTime = Time.time;
                }

                // The distance grows or shrinks by 0.1 each frame, so the zoom speed depends on
                // the frame rate.
                if (nearestDistanceToScreen < MIN_DISTANCE_TO_SCREEN_EDGE)
                {
                    _currentDistance += 0.1f;
                }
                else
                {
                    _currentDistance -= 0.1f;
                }

                // For example, at 25 with every soldier far from the edges, the decrease is undone
                // here and the distance stays at 25.
                _currentDistance = Mathf.Max(_currentDistance, distance);
                Vector3 center = BattleController.Instance.GetCenter();
                _targetPosition = center + transform.forward * -1 * _currentDistance;
                // The camera keeps its rotation and sits _currentDistance behind the center along
                // its forward axis, with the movement smoothed over about 2 s.
                Vector3 position = Vector3.SmoothDamp(transform.position, _targetPosition, ref _currentVelocity, 2f);
                transform.position = position;
            }
        }

        private float nearestDistanceToScreen;
        private float lastUpdateNearestDistanceTime;

        public void MoveToTargetPosition(Vector3 targetPosition)
        {
            if (!_firstMoveFinish) return;
            // BattleTroop.GetCenter uses this value to mark an empty troop; the camera then
            // returns to the overview position.
            if (targetPosition.Equals(Vector3.negativeInfinity))
            {
                transform.DOKill();
                transform.DOMove(viewTroopPosition, 0.2f);

                return;
            }

            // Takes the offset camera's screen ray through the target and finds the point 10 units
            // nearer along it. The main camera is then sent to a point 10 units from the offset
            // camera along that ray's direction.
            Vector3 screenPoint = this._offsetCamera.WorldToScreenPoint(targetPosition);
            screenPoint = screenPoint - new Vector3(0, 0, 10);
            Vector3 screenCenter = this._offsetCamera.ScreenToWorldPoint(screenPoint);
            Vector3 direction = (targetPosition - screenCenter).normalized;
            targetPosition = _offsetCamera.transform.position + direction * 10;
            transform.DOKill();
            transform.DOMove(targetPosition, 0.3f);
        }

        public void StartBezierMoveTo(Vector3 position, float distance = 20f)
        {
            if (_moveLock) return;
            _moveLock = true;
            _firstMoveFinish = false;
            BezierMoveTo bezierMoveTo = gameObject.AddComponent<BezierMoveTo>();
            // The end point lies distance units behind position along the camera's current
            // forward.
            bezierMoveTo.targetPosition = position + transform.forward * -1 * distance;
            bezierMoveTo.EndCallback = () =>
            {
                _firstMoveFinish = true;
                _moveLock = false;
                var center = BattleController.Instance.GetCenter();
                // Follow mode starts from the distance where the fly-in ended, so Update begins
                // from the camera's actual position.
                _currentDistance = (center - transform.position).magnitude;
            };
        }

        public void MoveToBattleViewPos()
        {
            transform.DOMove(viewTroopPosition, 1.5f);
            // Follow mode and MoveToTargetPosition stay inactive until this rotation tween
            // completes.
            transform.DOLocalRotate(viewTroopRotation, 1.5f).onComplete = () => { _firstMoveFinish = true; };
        }

        public void GotoEditMode()
        {
            if (_moveLock) return;
            _moveLock = true;
            transform.DOMove(editTroopPosition, 0.5f);
            transform.DORotate(editTroopRotation, 0.5f).onComplete = () => { _editMode = true; _moveLock = false; };
            // Soldier physics and trails are switched off at once, while the pose tween is still
            // running.
            BattleController.Instance.PlayerTroop.SetAllSoldierPhysics(false);
            BattleController.Instance.PlayerTroop.ShowHideTrail(false);
        }

        public void ExitEditMode(Action endCallback = null)
        {
            if (_moveLock) return;
            _moveLock = true;
            transform.DOMove(viewTroopPosition, 0.5f);
            // _moveLock is released and endCallback runs only after the rotation tween ends.
            transform.DORotate(viewTroopRotation, 0.5f).onComplete = () =>
            {
                _editMode = false;
                _moveLock = false;
                if (endCallback != null) endCallback();
            };
            BattleController.Instance.PlayerTroop.SetAllSoldierPhysics(true);
            BattleController.Instance.PlayerTroop.ShowHideTrail(true);
        }
    }
}
