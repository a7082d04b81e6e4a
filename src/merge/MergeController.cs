/*
 * Lets the player drag a squad between battle grids with the mouse or a touch. OnMouseDown picks
 * the grid under the pointer if it holds a squad, marks squads with the same squadId and level as
 * mergeable, centres the camera and turns on edit mode. OnMouseDrag keeps the squad under the
 * pointer and shows a tip for the hovered grid. OnMouseUp resets the view and either sends the
 * squad back or hands it to the hovered grid.
 */
using Battle.Controller;
using Battle.Grid;
using Camera;
using Data;
using DefaultNamespace;
using RenteNor.Singleton;
using AlroZa;
using UI;
using UI.UiControllers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace merge {
    public class MergeController : MonoBehaviour {
        private CameraController CameraController {
            get { return SingletonMonoBehaviour<CameraController>.Instance; }
        }

        /// <summary>
        /// Grid whose squad is being dragged; a press on a squad sets it and release clears it.
        /// </summary>
        private BattleGrid SelectGrid;

        /// <summary>
        /// Grid under the pointer at the last update, or null when the pointer is over none.
        /// </summary>
        private BattleGrid _currentGrid;

        private Vector3 _mouseDownPosition;
        /// <summary>
        /// True from a press that picks a squad until release; drag and release handling only run
        /// while it is set.
        /// </summary>
        private bool    _moving;
        private Vector3 _gridStartPos;

        private float _screenWorldRatio = 10;

        /// <summary>
        /// Player data of the picked grid; during a drag the hovered grid's squadId and level are
        /// compared with it.
        /// </summary>
        private PlayerGridData _selectGridData;
        
        private MainUi _mainUi;

        /// <summary>
        /// Divides the world distance between grids (0,0) and (0,6) by their distance on screen;
        /// six world units shown 300 pixels apart give 0.02.
        /// </summary>
        private void CalculateBounds() {
            var battleGridContainer = SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer;
            var grid00              = battleGridContainer.GetGrid(0, 0);
            var grid06              = battleGridContainer.GetGrid(0, 6);

            var worldDistance   = (grid06.transform.position - grid00.transform.position).magnitude;
            var screenDistance  = (UnityEngine.Camera.main.WorldToScreenPoint(grid06.transform.position) - UnityEngine.Camera.main.WorldToScreenPoint(grid00.transform.position)).magnitude;
            _screenWorldRatio = worldDistance / screenDistance;
        }

        /// <summary>
        /// Casts a ray from the main camera through the pointer, up to 100 units and against the
        /// ground layer only; returns Vector3.zero when nothing is hit.
        /// </summary>
        private Vector3 GetMouseIntersectPositionWithGround() {
            Physics.Raycast(
                UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition),
                out var hit,
                100,
                Global.GROUND_LAYER_MASK
            );
            if (hit.transform != null) {
                return hit.point;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Moves the dragged squad, if there is one, to the ground point in x and z while keeping
        /// its height, then looks up the grid at that point.
        /// </summary>
        private BattleGrid UpdateCurrentGrid() {
            var pos = GetMouseIntersectPositionWithGround();
            if (SelectGrid != null) {
                var squadPos = SelectGrid.Squad.transform.position;
                squadPos.x                         = pos.x;
                squadPos.z                         = pos.z;
                SelectGrid.Squad.transform.position = squadPos;
            }
            _currentGrid = SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.GetBattleGridOfPos(pos);
            return _currentGrid;
        }

        private void Start() {
            _mainUi = SingletonMonoBehaviour<UIManager>.Instance.GetUiScript<MainUi>();
        }

        private void OnMouseDown() {
            // Presses are ignored during a drag, or when TouchUtils reports the pointer is over
            // UI.
            if (_moving || TouchUtils.IsPointerOverUIObject()) {
                return;
            }
            var grid = UpdateCurrentGrid();
            // Nothing is selected here; _moving stays false, so later drag and release events
            // return early.
            if (grid == null || grid.Squad == null) {
                return;
            }
            SelectGrid = grid;
            if (SelectGrid == null) {
                return;
            }
            _gridStartPos      = SelectGrid.Squad.transform.position;
            _mouseDownPosition = Input.mousePosition;
            _moving            = true;
            SelectGrid.OnSelect();
            _selectGridData = SingletonMonoBehaviour<PlayerDataManager>.Instance.GetGrid(SelectGrid.row, SelectGrid.col);
            // A level 5 squad marks no other grids as mergeable.
            if (_selectGridData.level != Global.MAX_SOLDIER_LEVEL) {
                ShowMergeable();
            }
            SingletonMonoBehaviour<CameraController>.Instance.MoveToTargetPosition(SelectGrid.transform.position);
            SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.HighlightGrid(SelectGrid, 0.0f);
            CalculateBounds();
            _mainUi.EditMode(true);
        }

        private void OnMouseDrag() {
            if (SelectGrid == null || !_moving) {
                return;
            }
            UpdateCurrentGrid();

            var tips      = SingletonMonoBehaviour<UIManager>.Instance.moveSquadTips;
            // Off every grid: the tip is hidden and the highlight cleared, and the camera stays
            // where it is.
            if (_currentGrid == null) {
                tips.Hide();
                SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.HighlightGrid(null, 0.0f);
                return;
            } 
            var infoGridData = SingletonMonoBehaviour<PlayerDataManager>.Instance.GetGrid(_currentGrid.row, _currentGrid.col);
            var position = SelectGrid.Squad.transform.position;
            position = UnityEngine.Camera.main.WorldToScreenPoint(position) + Vector3.up * 160;

            SingletonMonoBehaviour<CameraController>.Instance.MoveToTargetPosition(_currentGrid.transform.position);

            // A grid that is not Available shows No and gets no highlight, and OnMouseUp sends the
            // squad back if it is dropped there.
            if (!_currentGrid.Available) {
                tips.Show(_selectGridData.level, MoveSquadTips.PlaceInfo.No, position);

                SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.HighlightGrid(null, 0.0f);
            } else {
                // An empty target or the squad's own grid shows Yes, another squadId shows Change,
                // and the same squadId shows Up only when the levels match; a level 2 squad
                // over a level 3 squad with the same id shows No.
                if (infoGridData.squadId == 0 || (_currentGrid.row == SelectGrid.row && _currentGrid.col == SelectGrid.col)) {
                    tips.Show(_selectGridData.level, MoveSquadTips.PlaceInfo.Yes, position);
                } else if (infoGridData.squadId != _selectGridData.squadId){
                    tips.Show(_selectGridData.level, MoveSquadTips.PlaceInfo.Change, position);
                } else if (infoGridData.squadId == _selectGridData.squadId) {
                    tips.Show(_selectGridData.level, (_selectGridData.level == infoGridData.level) ? MoveSquadTips.PlaceInfo.Up : MoveSquadTips.PlaceInfo.No, position);
                }

                SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.HighlightGrid(_currentGrid, 0.0f);
            }
        }

        private void OnMouseUp() {
            if (!_moving) {
                return;
            }
            // The reset runs before the SelectGrid check, so the view is restored even when
            // nothing is selected.
            SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.HighlightGrid(null, 0.0f);
            SingletonMonoBehaviour<CameraController>.Instance.MoveToTargetPosition(Vector3.negativeInfinity);
            _moving = false;
            SingletonMonoBehaviour<UIManager>.Instance.moveSquadTips.Hide();
            _mainUi.EditMode(false);
            if (SelectGrid == null) {
                return;
            }
            // Mergeable marks are cleared while SelectGrid is still set, because ShowMergeable
            // reads it.
            ShowMergeable(false);
            // A drop on the squad's own grid, outside all grids or on an unavailable grid sends
            // the squad back; any other grid gets it through ReceiveSquad.
            if (_currentGrid == SelectGrid || _currentGrid == null || !_currentGrid.Available) {
                SelectGrid.BackToOrigin();
            } else {
                if (_currentGrid != null) {
                    _currentGrid.ReceiveSquad(SelectGrid.Squad);
                }
            }
            SelectGrid = null;
        }

        /// <summary>
        /// Flags every grid with the selected grid's squadId and level, or clears them when show is
        /// false, then unflags the selected grid itself; with two other level 3 squads of the same
        /// id, only those two end up flagged.
        /// </summary>
        private void ShowMergeable(bool show = true) {
            var selectGridData = SingletonMonoBehaviour<PlayerDataManager>.Instance.GetGrid(SelectGrid.row, SelectGrid.col);
            var grids          = SingletonMonoBehaviour<BattleController>.Instance.PlayerTroop.gridContainer.GetGridsBySquad(selectGridData.squadId, selectGridData.level);
            foreach (var grid in grids) {
                grid.Mergeable = show;
            }
            SelectGrid.Mergeable = false;
        }
    }
}
