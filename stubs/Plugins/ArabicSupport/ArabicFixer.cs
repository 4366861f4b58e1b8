// Stand-in for Arabic Support for Unity: runs of Arabic text are put in right-to-left display order; other text is left as it is.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str)
		{
			if (string.IsNullOrEmpty(str)) return str;
			char[] chars = str.ToCharArray();
			int i = 0;
			while (i < chars.Length)
			{
				if (!IsArabic(chars[i])) { i++; continue; }
				// a run spans Arabic letters and the spaces between them, so the word order is reversed too
				int end = i;
				for (int j = i; j < chars.Length && (IsArabic(chars[j]) || chars[j] == ' '); j++)
					if (IsArabic(chars[j])) end = j;
				System.Array.Reverse(chars, i, end - i + 1);
				i = end + 1;
			}
			return new string(chars);
		}

		// Arabic letters and marks; Arabic-Indic digits are left out, as numbers keep their left-to-right order
		static bool IsArabic(char c)
		{
			if ((c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9')) return false;
			return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\u08A0' && c <= '\u08FF')
				|| (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFC');
		}
	}
}
