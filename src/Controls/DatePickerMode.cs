/*
 * Lists the three modes a date picker can take: date with time, date only, or time only.
 */
using IxdaLix.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace IxdaLix.Controls
{
    public enum DatePickerMode
    {
        DateAndTime,
        Date,
        Time
    }
}
