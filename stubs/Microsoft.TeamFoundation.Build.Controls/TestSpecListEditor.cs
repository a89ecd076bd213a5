// Stand-in for Visual Studio's test spec list editor (Microsoft.TeamFoundation.Build.Controls), which
// the test page loads by name: it shows nothing and returns the list it was given, as when the user
// closes that editor unchanged.
namespace Microsoft.TeamFoundation.Build.Controls
{
    using System;

    public class TestSpecListEditor
    {
        public object EditValue(IServiceProvider provider, object value)
        {
            return value;
        }
    }
}
