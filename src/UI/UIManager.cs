/*
 * Keeps a registry of every BaseUi screen and BaseDialog under this object, keyed by GameObject
 * name, and shows one screen at a time. Init and Reset rebuild the registry: dialogs first, then
 * screens. Every found screen and dialog is hidden, and the run ends by showing "MainUi" at once.
 * ShowUi hides the current screen instantly before it shows the requested one. Dialogs are shown
 * and hidden by name, apart from the current screen. GetUiScript finds a screen by its class's
 * short name, so that screen's GameObject must carry the same name as its class.
 */
using DefaultNamespace;
using System;
using System.Collections.Generic;
using UI.UiControllers;
using UI.CustomView;
using RenteNor.Singleton;
using Config;
using UI.Utils;

namespace UI
{
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {
        public MoveSquadTips moveSquadTips;

        /// <summary>
        /// An entry is added only the first time a name is seen, so a later Reset does not run
        /// InitOnce again. If two children share a name, the first one found is kept; the other is
        /// still hidden but can't be looked up.
        /// </summary>
        readonly Dictionary<string, BaseUi> _uiDictionary = new Dictionary<string, BaseUi>();
        readonly Dictionary<string, BaseDialog> _dialogDictionary = new Dictionary<string, BaseDialog>();
        /// <summary>
        /// Null until the first ShowUi call; after that it always holds the last screen requested.
        /// </summary>
        private BaseUi _showingUi;

        public void Init()
        {
            Reset();
        }

        public void Reset()
        {
            InitAllDialog();
            InitAllUi();
        }

        private void InitAllUi()
        {
            var uis = GetComponentsInChildren<BaseUi>(true);
            foreach (var bui in uis)
            {
                if (!_uiDictionary.ContainsKey(bui.name))
                {
                    bui.InitOnce();
                    _uiDictionary.Add(bui.name, bui);
                }
                // Screens that are already registered are hidden again too, so Reset always
                // returns every screen to the hidden state.
                bui.Hide(BaseUi.HideType.ImmediatelyOut);
            }

            // This needs a child named "MainUi"; without one the dictionary indexer throws
            // KeyNotFoundException.
            ShowUi("MainUi", BaseUi.ShowType.ImmediatelyIn);
        }

        public void ShowUi(string name, BaseUi.ShowType showType, float targetValue = 1.0f, float time = 0.6f, Action callBack = null, float startValue = 0.3f)
        {
            if (_showingUi != null)
            {
                // Asking for the screen that is already showing hides it first and then shows it
                // again.
                _showingUi.Hide(BaseUi.HideType.ImmediatelyOut);
            }
            // An unknown name throws KeyNotFoundException here, after the previous screen has
            // already been hidden.
            _showingUi = _uiDictionary[name];
            _showingUi.Show(showType, targetValue, time, callBack, startValue);
        }

        public BaseUi GetShowingUi()
        {
            return _showingUi;
        }

        private void InitAllDialog()
        {
            var dialogs = GetComponentsInChildren<BaseDialog>(true);
            foreach (var bDialog in dialogs)
            {
                if (!_dialogDictionary.ContainsKey(bDialog.name))
                {
                    _dialogDictionary.Add(bDialog.name, bDialog);
                }
                // Every dialog starts hidden after Init or Reset, including ones registered on an
                // earlier pass.
                bDialog.Hide();
            }
        }

        public void ShowDialog(string name, Action onShow = null, Action onHide = null)
        {
            _dialogDictionary[name].Show(onShow, onHide);
        }

        public void HideDialog(string name)
        {
            _dialogDictionary[name].Hide();
        }

        public T GetUiScript<T>() where T : UiControllers.BaseUi
        {
            // Only the last dot-separated part of the full type name is used. For example,
            // UI.UiControllers.FightUi becomes "FightUi". If that name maps to a screen of a
            // different class, the cast throws InvalidCastException.
            var name = typeof(T).ToString();
            string[] names = name.Split('.');
            return (T)_uiDictionary[names[names.Length - 1]];
        }
    }
}
