/*
 * WPF canvas contract: subclasses draw instances and add join lines between join points.
 */
using System.Windows.Controls;

namespace MEFEditor.ExtensionPoints
{
    public abstract class InstanceCanvas : Canvas
    {
        public abstract void DrawInstance(IInstance instance);
        public abstract void AddJoin(IJoinPoint from, IJoinPoint to, IJoinLine line);
    }
}
