/*
 * Holds one test's name, id, scale, plan name, pass status and latest result time, with no logic.
 */
using System;

namespace Fenmelin.Calibration
{
    public class TestPointStatus
    {
        public String TestPointName;

        public int TestPointId;

        public TestStatus TestStatus;

        public String Scale;

        public String TestPlanName;

        public DateTime TestTime;

    }
}
