// Stand-in for Mono.Android (Android.Text): HTML text and the text-change event data.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Text
{
	public interface ISpanned : ICharSequence
	{
	}

	/// <summary>
	/// Text without markup; ToString gives the text.
	/// </summary>
	class SpannedString : Java.Lang.Object, ISpanned
	{
		readonly string text;

		internal SpannedString(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Html
	{
		/// <summary>
		/// The text of the HTML: line breaks become new lines, other tags are dropped and entities
		/// decoded.
		/// </summary>
		public static ISpanned FromHtml(string source)
		{
			var text = Regex.Replace(source ?? string.Empty, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			return new SpannedString(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty)));
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; private set; }

		public int Start { get; private set; }

		public int BeforeCount { get; private set; }

		public int AfterCount { get; private set; }
	}
}
