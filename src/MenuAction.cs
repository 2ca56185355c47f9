/*
 * Abstract Unity component holding a name and sprite; subclasses implement Execute.
 */
using UnityEngine;

public abstract class MenuAction: MonoBehaviour {
    public string Name;
    public Sprite sprite;
    public abstract void Execute();
}
