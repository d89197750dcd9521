/*
 * Event data carrying one string, set once in the constructor and read-only to callers afterwards.
 */
namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    using System;

    public class DownloadStateArgs : EventArgs
    {
        public string Value { get; private set; }

        public DownloadStateArgs(string value)
        {
            Value = value;
        }
    }
}
