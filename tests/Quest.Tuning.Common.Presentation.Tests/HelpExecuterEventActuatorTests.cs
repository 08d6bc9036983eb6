/*
 * Checks that an actuator bound by event name to an element's MouseDoubleClick shows the
 * configured help topic through an IHelpExecuter when the event fires. It shows nothing when the
 * executer reports no help file, refuses to run with a blank topic or no executer, and stops
 * listening once disposed. The constructor wires executer, topic and binding before each test. The
 * nested Element and HelpExecuter record what reaches them, so each test can assert on the
 * recorded list.
 */
using System;
using System.Collections.Generic;
using Quest.Tuning.Common.Business;
using Xunit;

namespace Quest.Tuning.Common.Presentation.Tests
{
    public class HelpExecuterEventActuatorTests
    {
        /// <summary>
        /// xUnit builds a new test class for each test, so these fields and the binding made in the
        /// constructor start fresh every time.
        /// </summary>
        private readonly HelpExecuter FExecuter = new HelpExecuter { HelpFile = "tuning.chm" };
        private readonly Element FElement = new Element();
        private readonly HelpExecuterEventActuator FActuator = new HelpExecuterEventActuator();

        public HelpExecuterEventActuatorTests()
        {
            FActuator.HelpExecuter = FExecuter;
            FActuator.HelpTopicID = "PlanCompare";
            FActuator.BindEvent(FElement, "MouseDoubleClick");
        }

        [Fact]
        public void RaisingTheEventShowsTheTopic()
        {
            FElement.RaiseMouseDoubleClick();

            Assert.Equal(new[] { "tuning.chm#PlanCompare" }, FExecuter.Shown);
        }

        [Fact]
        public void NoHelpFileShowsNothing()
        {
            FExecuter.HelpFile = "";

            FElement.RaiseMouseDoubleClick();

            Assert.Empty(FExecuter.Shown);
        }

        [Fact]
        public void MissingExecuterOrTopicIsRefused()
        {
            FActuator.HelpTopicID = " ";
            Assert.Throws<InvalidOperationException>(() => FElement.RaiseMouseDoubleClick());

            FActuator.HelpExecuter = null;
            Assert.Throws<InvalidOperationException>(() => FElement.RaiseMouseDoubleClick());
            Assert.Empty(FExecuter.Shown);
        }

        [Fact]
        public void DisposedActuatorNoLongerListens()
        {
            FActuator.Dispose();

            FElement.RaiseMouseDoubleClick();

            Assert.Empty(FExecuter.Shown);
        }

        #region Helpers

        public class Element
        {
            public event EventHandler MouseDoubleClick;

            public void RaiseMouseDoubleClick()
            {
                MouseDoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }

        private class HelpExecuter : IHelpExecuter
        {
            public string HelpFile;
            /// <summary>
            /// Each shown topic is recorded as file#topic, so tuning.chm and PlanCompare give
            /// tuning.chm#PlanCompare.
            /// </summary>
            public readonly List<string> Shown = new List<string>();

            public string GetHelpFilePath()
            {
                return HelpFile;
            }

            public void ShowContextHelp(string aFile, string aTopicId)
            {
                Shown.Add(aFile + "#" + aTopicId);
            }
        }

        #endregion
    }
}
