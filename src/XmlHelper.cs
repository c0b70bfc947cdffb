/*
 * Reads trimmed text from a child element or an attribute of an XElement without letting errors
 * escape. The string readers return null, and the int readers return 0, when the element is null,
 * the name is absent or any exception is thrown. The int readers pass the trimmed text to
 * ConvertHelper.ToInt.
 */
using System;
using System.Xml.Linq;



namespace CommManager
{
    /// <summary>
    /// Summary description for XmlHelper.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// 从XML节点获取属性值
        /// </summary>
        /// <param name="_element"></param>
        /// <param name="tagName"></param>
        /// <returns></returns>
        /// 
        public static string GetXmlElementValue(XElement _element, string tagName)
        {
            if (_element == null) return null;
            try
            {
                // Element returns the first child with this name, so any later duplicate is
                // ignored.
                if (_element.Element(tagName) != null)
                {
                    // Value joins the text of all descendants, so nested markup inside the child
                    // is flattened before trimming.
                    return _element.Element(tagName).Value.Trim();
                }
                else { return null; }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 从XML节点获取属性值
        /// </summary>
        /// <param name="_element"></param>
        /// <param name="tagName"></param>
        /// <returns></returns>
        /// 
        private static int GetXmlElementIntValue(XElement _element, string tagName)
        {
            if (_element == null) return 0;
            try
            {
                if (_element.Element(tagName) != null)
                {
                    // Whatever ConvertHelper.ToInt returns for the text is passed through; only an
                    // exception thrown by it becomes 0.
                    return ConvertHelper.ToInt(_element.Element(tagName).Value.Trim());
                }
                else { return 0; }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// 从XML节点获指定属性值
        /// </summary>
        /// <param name="_element"></param>
        /// <param name="_attrName"></param>
        /// <returns></returns>
        /// 
        public static string GetXmlAttrib(XElement _element, string _attrName)
        {
            if (_element == null)
                return null;
            try
            {
                // Only an attribute on this element itself is checked, not attributes on its
                // children.
                if (_element.Attribute(_attrName) != null)
                {
                    return _element.Attribute(_attrName).Value.Trim();
                }
                else { return null; }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 从XML节点获指定属性值
        /// </summary>
        /// <param name="_element"></param>
        /// <param name="_attrName"></param>
        /// <returns></returns>
        /// 
        public static int GetXmlAttribIntValue(XElement _element, string _attrName)
        {
            if (_element == null)
                return 0;
            try
            {
                if (_element.Attribute(_attrName) != null)
                {
                    // For example, an attribute value " 5 " is trimmed to "5" before conversion.
                    return ConvertHelper.ToInt(_element.Attribute(_attrName).Value.Trim());
                }
                else { return 0; }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
    }
}
