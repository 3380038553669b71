/*
 * Thumb drawn through a Path. Callers set properties on Path before the template exists, and
 * OnApplyTemplate copies them onto the template's PART_path, which Path then returns.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace TordaNex.Controls.Common
{
    public class PathThumb : Thumb
    {
        static PathThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PathThumb), new FrameworkPropertyMetadata(typeof(PathThumb)));
        }

        private Path m_path = new Path();
        public Path Path => m_path;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Path path = (Path)Template.FindName("PART_path", this);
            if (path != null)
            {
                // Copies each public instance property that is both readable and writable. A
                // reference to the old Path taken earlier no longer affects what is shown.
                foreach (PropertyInfo p in path.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (p.CanRead && p.CanWrite)
                        p.SetValue(path, p.GetValue(m_path, null), null);
                }
                m_path = path;
            }
        }
    }
}
