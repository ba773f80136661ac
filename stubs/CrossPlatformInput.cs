// Stand-in for Unity Standard Assets' CrossPlatformInput: virtual axes by name that keep their values.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public class VirtualAxis
        {
            public string name { get; private set; }
            private float value;

            public VirtualAxis(string name, bool matchToInputSettings)
            {
                this.name = name;
            }

            public float GetValue => value;

            public void Update(float value)
            {
                this.value = value;
            }

            public void Remove()
            {
                UnRegisterVirtualAxis(name);
            }
        }

        public static bool AxisExists(string name)
        {
            return axes.ContainsKey(name);
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            // A second axis with the same name silently replaces the first here. The Standard
            // Assets manager logs an error and keeps the first.
            axes[axis.name] = axis;
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        public static void SetAxis(string name, float value)
        {
            axes[name].Update(value);
        }

        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out VirtualAxis axis) ? axis.GetValue : 0f;
        }
    }
}
