// Stands in for Unity's engine: Component and Behaviour.
namespace UnityEngine;

public class Component : Object
{
	internal GameObject go;
	internal override bool Alive => go != null && !destroyed;
	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public string tag { get => go.tag; set => go.tag = value; }
	public override string name { get => go?.name; set { if (go != null) go.name = value; } }
	public bool CompareTag(string t) => go.tag == t;
	public T GetComponent<T>() => go.GetComponent<T>();
	public Component GetComponent(System.Type t) => go.GetComponent(t);
	public T[] GetComponents<T>() => go.GetComponents<T>();
	public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
	public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
}

public class Behaviour : Component
{
	internal bool on = true, awoken, live, started;
	public bool enabled { get => on; set { if (on == value) return; on = value; Host.Refresh(this); } }
	public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
}
