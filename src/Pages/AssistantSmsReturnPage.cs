/*
 * Page built on BaseContentPage; its constructor only loads the layout defined in markup.
 */
#nullable disable
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class AssistantSmsReturnPage : BaseContentPage
{
    public AssistantSmsReturnPage()
    {
        InitializeComponent();
    }
}
