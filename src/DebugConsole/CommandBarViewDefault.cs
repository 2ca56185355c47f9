using System.Reflection;
using RENNOTIA.DebugConsole.UGUI;
using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Shows a button for each parameterless console command under the shared canvas, named
    /// after the command; a click runs it. Starts hidden; the toggle handlers show it.
    /// </summary>
    [RequireComponent(typeof(CommandBarController))]
    internal class CommandBarViewDefault : UGUIVirtualPanel
    {
        protected override GameObject CreateParent(Canvas canvas)
        {
            GameObject bar = new GameObject(VisualBuilder.COMMANDBAR_OBJ_NAME, typeof(RectTransform));
            bar.transform.SetParent(canvas.transform, false);
            return bar;
        }

        protected override void Awake()
        {
            CommandBarController controller = GetComponent<CommandBarController>();
            UGUIPoolButton pool = gameObject.AddComponent<UGUIPoolButton>();
            base.Awake();

            foreach (MethodInfo command in controller.Commands)
            {
                if (command.GetParameters().Length > 0)
                {
                    continue;
                }
                string name = command.Name;
                LabeledButton button = pool.Append(Parent.transform, name, controller.Commands.Count);
                button.name = name;
                button.onClick.AddListener(() => controller.Run(name));
            }

            Parent.SetActive(false);
            enabled = false;
        }
    }
}
