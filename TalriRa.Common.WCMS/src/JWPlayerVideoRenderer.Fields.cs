using Tridion.ContentManager.ContentManagement.Fields;

namespace TalriRa.Common.WCMS
{
  partial class JWPlayerVideoRenderer
  {
    /// <summary>
    /// Replaces the token ##field name## in the video markup with the field's text.
    /// </summary>
    private string UpdateVideoDivForField(string videoDivHtml, ItemField field)
    {
      return videoDivHtml.Replace("##" + field.Name + "##", field.ToString());
    }
  }
}
