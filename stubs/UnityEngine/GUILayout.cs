// Stand-in for the engine's immediate-mode GUI (GUILayout): nothing is drawn and nothing is clicked.
namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        /// <summary>
        /// Never reports a click here; Unity returns true when clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
