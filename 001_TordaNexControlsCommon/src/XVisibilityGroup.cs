/*
 * Declares attached properties that link UI elements to VisibilityGroup objects: a role, an
 * aggregation result, the group an element belongs to, and a child group. The role and
 * aggregation-result properties only store values and default to Unset. The two group setters keep
 * each group's own registrations in step with the stored value. They unregister the element from
 * the previous group, store the new value, and then register the element with the new group.
 */
using System.Windows;

namespace TordaNex.Controls.Common
{
	public static class XVisibilityGroup
    {
        public static void Register()
        {

        }

        #region PROPERTIES

        #region VISIBILITY_GROUP_ROLE
        public static readonly DependencyProperty VisibilityGroupRoleProperty =
            DependencyProperty.RegisterAttached("VisibilityGroupRole", typeof(VisibilityGroupRole), typeof(XVisibilityGroup),
                new FrameworkPropertyMetadata(VisibilityGroupRole.Unset));

        public static VisibilityGroupRole GetVisibilityGroupRole(this UIElement e)
        {
            return (VisibilityGroupRole)e.GetValue(VisibilityGroupRoleProperty);
        }

        public static void SetVisibilityGroupRole(this UIElement e, VisibilityGroupRole value)
        {
            e.SetValue(VisibilityGroupRoleProperty, value);
        }
        #endregion

        #region VISIBILITY_GROUP_AGGREGATION_RESULT
        public static readonly DependencyProperty VisibilityGroupAggregationResultProperty =
            DependencyProperty.RegisterAttached("VisibilityGroupAggregationResult", typeof(VisibilityGroupAggregationResult), typeof(XVisibilityGroup),
                new FrameworkPropertyMetadata(VisibilityGroupAggregationResult.Unset));

        public static VisibilityGroupAggregationResult GetVisibilityGroupAggregationResult(this UIElement e)
        {
            return (VisibilityGroupAggregationResult)e.GetValue(VisibilityGroupAggregationResultProperty);
        }

        public static void SetVisibilityGroupAggregationResult(this UIElement e, VisibilityGroupAggregationResult value)
        {
            e.SetValue(VisibilityGroupAggregationResultProperty, value);
        }
        #endregion

        #region VISIBILITY_GROUP
        /// <summary>
        /// Defaults to null, so an element starts in no group.
        /// </summary>
        public static readonly DependencyProperty VisibilityGroupProperty =
            DependencyProperty.RegisterAttached("VisibilityGroup", typeof(VisibilityGroup), typeof(XVisibilityGroup), new FrameworkPropertyMetadata(null));

        public static VisibilityGroup GetVisibilityGroup(this UIElement e)
        {
            return (VisibilityGroup)e.GetValue(VisibilityGroupProperty);
        }

        /// <summary>
        /// The order matters because the old group must be read before SetValue overwrites it. The
        /// metadata has no change callback, so membership bookkeeping happens only in this method.
        /// Passing null leaves the element in no group, and passing the current group unregisters
        /// and then re-registers it.
        /// </summary>
        public static void SetVisibilityGroup(this UIElement e, VisibilityGroup value)
        {
            // De-register membership in old group
            e.GetVisibilityGroup()?.UnregisterMember(e, true);

            // Persist
            e.SetValue(VisibilityGroupProperty, value);

            // Register membership in new group
            value?.RegisterMember(e);
        }
        #endregion

        #region VISIBILITY_CHILD_GROUP
        public static readonly DependencyProperty VisibilityChildGroupProperty =
            DependencyProperty.RegisterAttached("VisibilityChildGroup", typeof(VisibilityGroup), typeof(XVisibilityGroup), new FrameworkPropertyMetadata(null));

        public static VisibilityGroup GetVisibilityChildGroup(this UIElement e)
        {
            return (VisibilityGroup)e.GetValue(VisibilityChildGroupProperty);
        }

        /// <summary>
        /// Follows the same steps as SetVisibilityGroup, but the element is registered through
        /// RegisterParent and UnregisterParent instead of the member calls.
        /// </summary>
        public static void SetVisibilityChildGroup(this UIElement e, VisibilityGroup value)
        {
            // De-register membership in old group
            e.GetVisibilityChildGroup()?.UnregisterParent(e, true);

            // Persist
            e.SetValue(VisibilityChildGroupProperty, value);

            // Register membership in new group
            value?.RegisterParent(e);
        }
        #endregion

        #endregion
    }
}
