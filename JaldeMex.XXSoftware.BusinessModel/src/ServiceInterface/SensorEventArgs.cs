/*
 * Event data carrying the Sensor it concerns; the private setter fixes it at construction.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class SensorEventArgs : EventArgs
    {
        public Sensor Sensor { get; private set; }

        public SensorEventArgs(Sensor sensor)
        {
            this.Sensor = sensor;
        }
    }
}
