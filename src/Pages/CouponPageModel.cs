/*
 * Defines a coupon page model that has only an empty parameterless constructor and no state or
 * behavior.
 */
using IxdaLix.Constants;
using IxdaLix.Models;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;

namespace IxdaLix.Pages
{
    public class CouponPageModel
    {
        public CouponPageModel()
        {
        }
    }
}
