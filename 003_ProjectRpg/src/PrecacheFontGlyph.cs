/*
 * Coroutines that walk a string and ask a Unity font to render any glyph it lacks at the given
 * size and style, one glyph request per frame.
 */
using UnityEngine;
using System.Collections;

public static class PrecacheFontGlyph
{
	public struct CacheFontTextData
	{
		public Font TheFont;
		public int Size;	
		public FontStyle Style;
		public string Text;
	}
	
	
	public static IEnumerator PrecacheFontGlyphs (CacheFontTextData data)
	{
		string cacheText = data.Text;
		for(int i=0; i<cacheText.Length; ++i)
		{
			char charValue = cacheText[i];
			CharacterInfo charInfo;
			// Glyphs already in the font texture are skipped without yielding, so a string with no
			// missing glyphs finishes in a single step.
			if(data.TheFont.GetCharacterInfo(charValue, out charInfo, data.Size, data.Style))
			{
				continue;
			}
			else
			{
				data.TheFont.RequestCharactersInTexture(charValue.ToString(), data.Size, data.Style);
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Same per-glyph loop as the struct overload, with the font settings passed separately.
	/// </summary>
	public static IEnumerator PrecacheFontGlyphs (Font theFont, int fontSize, FontStyle style, string glyphs)
	{
		string cacheText = glyphs;
		for(int i=0; i<cacheText.Length; ++i)
		{
			char charValue = cacheText[i];
			CharacterInfo charInfo;
			if(theFont.GetCharacterInfo(charValue, out charInfo, fontSize, style))
				continue;
			
			theFont.RequestCharactersInTexture(charValue.ToString(), fontSize, style);
			yield return null;	
		}
	}
}
