using System;
using System.Collections.Generic;
using System.Linq;
using Helpers;
using Helpers.Conditions;
using HtmlAgilityPack;
using HtmlParsing.Helpers.Conditions;
using mshtml;

namespace HtmlParsing.Helpers
{
    public class HtmlParsingHelper
    {
        protected string Content { get; set; }
        protected HtmlDocument HapHtml { get; set; }
        protected IHTMLDocument2 MsHtml { get; set; }

        /// <summary>
        /// The content is loaded twice: HtmlAgilityPack serves title and id lookups, and MSHTML
        /// serves the condition-based searches.
        /// </summary>
        public HtmlParsingHelper(string content)
        {
            Content = content;
            HapHtml = new HtmlDocument();
            HapHtml.LoadHtml(Content);
            MsHtml = new HTMLDocumentClass();
            // close() ends the write stream so the document finishes building before it is
            // queried.
            MsHtml.write(Content);
            MsHtml.close();
        }
       
        public string GetTitle()
        {
            string result = null;
            // The absolute path finds a title only when it sits under html/head.
            HtmlNode title = HapHtml.DocumentNode.SelectSingleNode("/html/head/title");
            if (title != null) result = title.InnerText;
            return result;
        }

        public HtmlNode GetElementById(string elementId)
        {
            return HapHtml.GetElementbyId(elementId);
        }

        public List<IHTMLFormElement> GetForms(FormCondition condition)
        {
            return GetElements<IHTMLFormElement>("FORM", condition);
        }

        public List<IHTMLAnchorElement> GetAnchors(AnchorCondition condition)
        {
            return GetElements<IHTMLAnchorElement>("A", condition);
        }

        public List<IHTMLInputElement> GetInputs(InputCondition condition)
        {
            return GetElements<IHTMLInputElement>("INPUT", condition);
        }

        /// <summary>
        /// Universal method for getting all elements with specific tag mane by multiple conditions.
        /// </summary>
        /// <typeparam name="T">type of tags</typeparam>
        /// <param name="tagName">tag name ofr T</param>
        /// <param name="condition">criteria to filter tags</param>
        public List<T> GetElements<T>(string tagName, BaseCondition<T> condition) where T : class
        {
            List<T> result = new List<T>();
            // Only elements under body are searched, so forms or inputs placed in head are never
            // returned.
            IHTMLElementCollection elements = MsHtml.body.all as IHTMLElementCollection;
            foreach (IHTMLElement element in elements)
            {
                // tagName must be given in upper case, because only the element's name is
                // upper-cased before the compare.
                if (element.tagName.ToUpper() != tagName) continue;
                T item = element as T;
                if (condition.IsAccepted(item)) result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Getting all inputs by multiple conditions and only in certain forms.
        /// </summary>
        /// <param name="inputCondition">condition to input</param>
        /// <param name="formCondition">condition to form</param>
        /// <returns>list inputs with condition</returns>
        public List<IHTMLInputElement> GetInputsInForm(InputCondition inputCondition, FormCondition formCondition)
        {
            List<IHTMLInputElement> result = new List<IHTMLInputElement>();
            List<IHTMLInputElement> all = GetInputs(inputCondition);
            if (CollectionHelper.IsNullOrEmpty(all)) return result;
            // The form condition runs on each input's own form; an input outside every form is
            // in no form that matches.
            all = all.Where(input => input.form != null && formCondition.IsAccepted(input.form)).ToList();
            if (!CollectionHelper.IsNullOrEmpty(all)) result.AddRange(all);
            return result;
        }
    }
}
