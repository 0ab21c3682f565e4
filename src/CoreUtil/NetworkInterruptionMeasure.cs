/*
 * Times one network interruption from construction until Stop, and counts it as a micro
 * interruption when it is shorter than one second.
 */
using System;

namespace RenmeRa.CoreUtil
{
    class NetworkInterruptionMeasure
    {
        public DateTime StartDateTime { get; private set; }
        public DateTime EndDateTime { get; private set; }

        public NetworkInterruptionMeasure()
        {
            this.StartDateTime = DateTime.Now;
            // The end time starts equal to the start time, so ElapsedTime is near zero until Stop
            // is called. Each later call to Stop moves the end time again.
            this.EndDateTime = DateTime.Now;
        }

        public void Stop()
        {
            this.EndDateTime = DateTime.Now;
        }

        public TimeSpan ElapsedTime
        {
            get { return this.EndDateTime - this.StartDateTime; }
        }

        public bool IsMicroInterruption
        {
            // An interruption of 0.4 seconds counts as micro; one of exactly 1.0 second does not.
            get { return this.ElapsedTime.TotalSeconds < 1; }
        }

        public int CompareTo(DateTime dateTime)
        {
            return this.StartDateTime.CompareTo(dateTime);
        }

        public int CompareTo(NetworkInterruptionMeasure other)
        {
            return this.StartDateTime.CompareTo(other.StartDateTime);
        }
    }
}
