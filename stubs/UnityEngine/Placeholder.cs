namespace UnityEngine { class Placeholder { } }
