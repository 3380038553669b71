/*
 * Gives each member element its position among the visible members and tells registered parent
 * elements whether any member is visible. Members are watched for Visibility changes. Each change,
 * each member registration and each member unregistration with eval set runs a re-evaluation,
 * either at once or, when IsAsync is set, queued on the dispatcher at DataBind priority. Results
 * are written through XVisibilityGroup attached values: a role on each member and an aggregation
 * result on each parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace TordaNex.Controls.Common
{
    public class VisibilityGroup : DependencyObject
    {
        /// <summary>
        /// Latest aggregate, kept so that a parent registered later gets the current state
        /// immediately.
        /// </summary>
        private VisibilityGroupAggregationResult m_lastResult;
        private readonly List<UIElement> m_elements = new List<UIElement>();
        private readonly List<UIElement> m_parents = new List<UIElement>();

        public VisibilityGroup()
        {
        }

        public bool IsAsync { get; set; }

        /// <summary>
        /// Unregistering first without evaluating means a repeated registration neither duplicates
        /// the element nor attaches a second Visibility handler. Registration order defines first,
        /// middle and last.
        /// </summary>
        internal void RegisterMember(UIElement element)
        {
            UnregisterMember(element, false);
            m_elements.Add(element);
            DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, element.GetType()).AddValueChanged(element, OnElementVisibilityChanged);
            EvaluateMembers();
        }

        private void OnElementVisibilityChanged(object sender, EventArgs e)
        {
            EvaluateMembers();
        }

        /// <summary>
        /// With eval true, the element's role goes back to Unset and the remaining members are
        /// re-evaluated. With eval false, as during re-registration, neither happens.
        /// </summary>
        internal void UnregisterMember(UIElement element, bool eval)
        {
            m_elements.Remove(element);
            DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, element.GetType()).RemoveValueChanged(element, OnElementVisibilityChanged);
            if (eval)
            {
                XVisibilityGroup.SetVisibilityGroupRole(element, VisibilityGroupRole.Unset);
                EvaluateMembers();
            }
        }

        internal void RegisterParent(UIElement element)
        {
            UnregisterParent(element, false);
            m_parents.Add(element);
            XVisibilityGroup.SetVisibilityGroupAggregationResult(element, m_lastResult);
        }

        /// <summary>
        /// A removed parent gets no further results, and eval true also resets its result to Unset.
        /// </summary>
        internal void UnregisterParent( UIElement element, bool eval )
        {
            m_parents.Remove(element);
            if (eval)
            {
                XVisibilityGroup.SetVisibilityGroupAggregationResult(element, VisibilityGroupAggregationResult.Unset);
            }
        }

        private void EvaluateMembers()
        {
            if(IsAsync)
            {
                this.Dispatcher.InvokeAsync(EvaluateMembersSync, DispatcherPriority.DataBind);
            }
            else
            {
                EvaluateMembersSync();
            }
        }

        private void EvaluateMembersSync()
        {
            var visibleElements = new List<UIElement>(m_elements.Count);

            foreach (var element in m_elements)
            {
                // Hidden members count as visible, because only Collapsed removes an element from
                // layout.
                if (!IsVisible(element))
                {
                    XVisibilityGroup.SetVisibilityGroupRole(element, VisibilityGroupRole.Invisible);
                }
                else
                {
                    visibleElements.Add(element);
                }
            }

            // One visible member becomes OnlyVisible and two become First and Last. More give
            // First, Middle for each inner one, then Last; for example, four give First, Middle,
            // Middle, Last. With none visible, only the Invisible roles are set.
            switch (visibleElements.Count)
            {
                case 1:
                    XVisibilityGroup.SetVisibilityGroupRole(visibleElements[0], VisibilityGroupRole.OnlyVisible);
                    break;
                case 2:
                    XVisibilityGroup.SetVisibilityGroupRole(visibleElements[0], VisibilityGroupRole.FirstVisible);
                    XVisibilityGroup.SetVisibilityGroupRole(visibleElements[1], VisibilityGroupRole.LastVisible);
                    break;
                case 0:
                    break;
                default:
                    {
                        XVisibilityGroup.SetVisibilityGroupRole(visibleElements[0], VisibilityGroupRole.FirstVisible);
                        int i = 1;
                        // The loop stops with i at Count - 1, the last visible element.
                        for (; i < visibleElements.Count - 1; ++i)
                        {
                            XVisibilityGroup.SetVisibilityGroupRole(visibleElements[i], VisibilityGroupRole.MiddleVisible);
                        }
                        XVisibilityGroup.SetVisibilityGroupRole(visibleElements[i], VisibilityGroupRole.LastVisible);
                        break;
                    }
            }

            // If anything is non-empty here, there is at least a single visible element and the aggregation
            // result has a value
            m_lastResult = visibleElements.Count == 0 ? VisibilityGroupAggregationResult.Invisible : VisibilityGroupAggregationResult.Visible;
            // Every registered parent receives the new result, whether or not it changed.
            foreach (var parent in m_parents)
            {
                XVisibilityGroup.SetVisibilityGroupAggregationResult(parent, m_lastResult);
            }
        }

        private bool IsVisible(UIElement e)
        {
            return e.Visibility != Visibility.Collapsed;
        }
    }
}
