/*
 * Animator state behaviour that shows its configured main-menu panel when its state is entered and
 * hides the panel on exit. The controller found on enter is cached and reused on exit.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class MainMenuPanels : StateMachineBehaviour
    {
        [SerializeField]
        private MainMenuController.MainMenuPanel _controlledPanel;
        private MainMenuController _controller;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _controller = animator.GetComponent<MainMenuController>();
            _controller.ShowPanel(_controlledPanel, true);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _controller.ShowPanel(_controlledPanel, false);
   
        }
    }
}
