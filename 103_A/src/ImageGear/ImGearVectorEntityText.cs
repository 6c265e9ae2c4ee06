using System;
using System.Linq;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorTextObject class.
		/// </summary>
		public class ImGearVectorTextObject : ImGearVectorObject
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="textObjectHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorTextObject(IntPtr textObjectHandle)
			{
				mHandle = textObjectHandle;
			}

			/// <summary>
			/// Gets or sets the text string.
			/// </summary>
			public string Text
			{
				get
				{
					// The engine writes into a fixed 1024-byte buffer, so the text read back is
					// limited by that size.
					byte[] text = new byte[1024];
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetText(mHandle, text, text.Length);
					return global::A.HEE.B(text);
				}
				set
				{
					// The string is converted to bytes with HEE.C before it is
					// passed to the engine.
					int ret = LibUtilsGlobalUndeclared.IGTextObjectSetText(mHandle, global::A.HEE.C(value));
				}
			}

			/// <summary>
			/// Gets or sets the ImGearVectorFont object for the current text object.
			/// </summary>
			public ImGearVectorFont Font
			{
				get
				{
					IntPtr font = IntPtr.Zero;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetFont(mHandle, ref font);
					// A zero handle means the text object has no font, and null is returned rather
					// than a wrapper.
					return (font == IntPtr.Zero) ? null : new ImGearVectorFont(font);
				}
				set
				{
					// A null value throws NullReferenceException here, because mHandle is read
					// from it.
					LibUtilsGlobalUndeclared.IGTextObjectSetFont(mHandle, value.mHandle);
				}
			}

			/// <summary>
			/// Gets or sets the font width.
			/// </summary>
			public float FontWidth
			{
				get
				{
					float fontWidth = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetFontWidth(mHandle, ref fontWidth);
					return fontWidth;
				}
				set
				{
					LibUtilsGlobalUndeclared.IGTextObjectSetFontWidth(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets font height.
			/// </summary>
			public float FontHeight
			{
				get
				{
					float fontHeight = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetFontHeight(mHandle, ref fontHeight);
					return fontHeight;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGTextObjectSetFontHeight(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets char base.
			/// </summary>
			public float CharBase
			{
				get
				{
					float charBase = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetCharBase(mHandle, ref charBase);
					return charBase;

				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGTextObjectSetCharBase(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets the char up.
			/// </summary>
			public float CharUp
			{
				get
				{
					float charUp = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetCharUp(mHandle, ref charUp);
					return charUp;

				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGTextObjectSetCharUp(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets the char space.
			/// </summary>
			public float CharSpacing
			{
				get
				{
					float charSpacing = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetCharSpace(mHandle, ref charSpacing);
					return charSpacing;
				}
				set
				{
					LibUtilsGlobalUndeclared.IGTextObjectSetCharSpace(mHandle, value);
				}
			}

			/// <summary>
			/// Gets the ImGearVectorColorEx object for the current ImGearVectorTextObject.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorColorEx GetTextColor()
			{
				// The engine fills this struct in place; if the call fails, the default color is
				// returned.
				ImGearVectorColorEx color = new ImGearVectorColorEx();
				LibUtilsGlobalUndeclared.IGTextObjectGetTextColor(mHandle, ref color);
				return color;
			}

			/// <summary>
			/// Sets the text color to the specified ImGearVectorColorEx object.
			/// </summary>
			/// <param name="value">The ImGearVectorColorEx object that the text color will be set to.</param>
			public void SetTextColor(ImGearVectorColorEx value)
			{
				LibUtilsGlobalUndeclared.IGTextObjectSetTextColor(mHandle, value);
			}

			/// <summary>
			/// Copies all the the settings - such aas FontHeight, FontWidth, CharBase, CharUp and CharSpace, and Text - of another ImGearVectorTextObject, 
			/// specified by the textObject parameter, to the current ImGearVectorTextObject.
			/// </summary>
			/// <param name="textObject"> the ImGearVectorTextObject from which all settings will be copied.</param>
			public void CopySettingsFrom(ImGearVectorTextObject textObject)
			{
				// A null textObject throws NullReferenceException before the engine is called.
				int ret = LibUtilsGlobalUndeclared.IGTextObjectCopySettings(mHandle, textObject.mHandle);
			}

			/// <summary>
			/// Gets the width of the specified string in relation to the ImGearVectorFont object currently being used by the ImGearVectorTextObject.
			/// </summary>
			/// <param name="text"></param>
			/// <returns></returns>
			public float GetTextWidth(string text)
			{
				float textWidth = 0.0f;

				// A null argument measures the object's own Text, which costs one extra engine
				// round trip to read it.
				if (null == text)
				{
					int ret = LibUtilsGlobalUndeclared.IGTextObjectComputeWidth(mHandle, global::A.HEE.C(this.Text), ref textWidth);
				}
				else
				{
					int ret = LibUtilsGlobalUndeclared.IGTextObjectComputeWidth(mHandle, global::A.HEE.C(text), ref textWidth);
				}

				return textWidth;
			}

			/// <summary>
			/// Gets or sets the text object's flags.
			/// </summary>
			public int Flags
			{
				get
				{
					int flags = 0;
					int ret = LibUtilsGlobalUndeclared.IGTextObjectGetFlags(mHandle, ref flags);
					return flags;
				}
				set
				{
					LibUtilsGlobalUndeclared.IGTextObjectSetFlags(mHandle, value);
				}
			}
		}

		/// <summary>
		/// ImGearVectorEntityText class.
		/// </summary>
		public class ImGearVectorEntityText : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="textEntityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityText(IntPtr textEntityHandle)
				: base(textEntityHandle)
			{
			}

			/// <summary>
			/// Gets the count of text objects.
			/// </summary>
			public int TextObjectCount
			{
				get
				{
					int count = 0;
					int ret = LibUtilsGlobalUndeclared.IGTextEntityGetTextObjectCount(mHandle, ref count);
					return count;
				}
			}

			/// <summary>
			/// Gets a reference to a ImGearVectorTextObject object at the specified index.
			/// </summary>
			/// <param name="index"> the index of the text object to return.</param>
			/// <returns></returns>
			public ImGearVectorTextObject GetTextObject(int index)
			{
				IntPtr textObject = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGTextEntityGetTextObject(mHandle, index, ref textObject);
				// Each call wraps the same engine object in a new ImGearVectorTextObject instance,
				// so instances from separate calls are not the same reference.
				return (textObject == IntPtr.Zero) ? null : new ImGearVectorTextObject(textObject);
			}

			/// <summary>
			/// Creates a new text object and returns a reference to it.
			/// </summary>
			/// <param name="index">Index at which the text object will be created in the entity.</param>
			/// <returns></returns>
			public ImGearVectorTextObject CreateTextObject(int index)
			{
				IntPtr textObject = IntPtr.Zero;
				// The engine creates the object and returns its handle; a zero handle yields null.
				int ret = LibUtilsGlobalUndeclared.IGTextEntityInsertTextObject(mHandle, index, ref textObject);
				return (textObject == IntPtr.Zero) ? null : new ImGearVectorTextObject(textObject);
			}

			/// <summary>
			/// Deletes the text object at the specified index from the entity.
			/// </summary>
			/// <param name="index"></param>
			public void DeleteTextObject(int index)
			{
				int ret = LibUtilsGlobalUndeclared.IGTextEntityDeleteTextObject(mHandle, index);
			}

			/// <summary>
			/// Gets or sets the alignment.
			/// </summary>
			public int Alignment
			{
				get
				{
					int alignment = 0;
					int ret = LibUtilsGlobalUndeclared.IGTextEntityGetAlignment(mHandle, ref alignment);
					return alignment;
				}
				set
				{
					LibUtilsGlobalUndeclared.IGTextEntitySetAlignment(mHandle, value);
				}
			}

			/// <summary>
			/// Gets align point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint2D GetAlignPoint()
			{
				ImGearVectorPoint2D point = new ImGearVectorPoint2D();
				int ret = LibUtilsGlobalUndeclared.IGTextEntityGetAlignPoint(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets align point.
			/// </summary>
			/// <param name="value"></param>
			public void SetAlignPoint(ImGearVectorPoint2D value)
			{
				// The point is passed by reference, but it is the local copy of the struct, so the
				// caller's value is not changed.
				LibUtilsGlobalUndeclared.IGTextEntitySetAlignPoint(mHandle, ref value);
			}

			/// <summary>
			/// Gets restrict point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint2D GetRestrictPoint()
			{
				ImGearVectorPoint2D point = new ImGearVectorPoint2D();
				int ret = LibUtilsGlobalUndeclared.IGTextEntityGetRestrictPoint(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets restrict point.
			/// </summary>
			/// <param name="value"></param>
			public void SetRestrictPoint(ImGearVectorPoint2D value)
			{
				LibUtilsGlobalUndeclared.IGTextEntitySetRestrictPoint(mHandle, ref value);
			}

			/// <summary>
			/// Gets or sets the height of the first line.
			/// </summary>
			public float BaseLine
			{
				get
				{
					float baseLine = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGTextEntityGetBaseLine(mHandle, ref baseLine);
					return baseLine;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGTextEntitySetBaseLine(mHandle, value);
				}
			}

			/// <summary>
			/// Copies the settings - such as Alignment, AlignPoint, and RestrictPoint - of another ImGearVectorEntityText, specified by the textEntity parameter, 
			/// to the current ImGearVectorEntityText.
			/// </summary>
			/// <param name="textEntity"> the ImGearVectorEntityText from which to copy settings.</param>
			public void CopySettingsFrom(ImGearVectorEntityText textEntity)
			{
				// A null textEntity throws NullReferenceException before the engine is called.
				int ret = LibUtilsGlobalUndeclared.IGTextEntityCopySettings(mHandle, textEntity.mHandle);
			}
		}
    }
}
