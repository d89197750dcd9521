/*
 * Declares the handler signature for IBrandInformation's ApplicationTitleChanged event.
 */
using System;

namespace JaldaVex.Business
{
    public delegate void ChangedEventHandler(object sender, EventArgs e);
}
