/*
 * Estimates a text mesh's width from font glyph widths, skipping missing characters, scaled by
 * size and world x scale.
 */
using UnityEngine;

public class TextMeshTools
{
	public TextMeshTools(){}
	
	public static float GetWidth( TextMesh mesh )
	{
		float w = 0f;
		foreach( var c in mesh.text )
		{
			CharacterInfo ci;
			if( mesh.font.GetCharacterInfo( c, out ci ) ) w += ci.width;
		}

		return w * mesh.characterSize * 0.1f * mesh.transform.lossyScale.x;
	}
}
