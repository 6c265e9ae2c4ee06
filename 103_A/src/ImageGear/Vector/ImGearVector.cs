using System;
using System.Text;

namespace ImageGear.Vector
{
  #region ImGearVectorLightSource class definition

  /// <summary>This class is used to manage light source objects.</summary>    
  public class ImGearVectorLightSource : ImGearVectorObject
  {
    internal ImGearVectorLightSource (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>Flag specifying if the light source is enabled.</summary>   
    public bool Enabled
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_lightsrc_enabled (m_ptr, ref retval);

        // Any nonzero native value counts as enabled, not just -1.
        return retval != 0 ? true : false;
      }
      set
      {
        // True is sent to native code as -1 and false as 0. Reads below treat any nonzero value as
        // true.
        WrapperWindowsVector.set_lightsrc_enabled (m_ptr, value ? -1 : 0);
      }
    }

    /// <summary>The light position.</summary>   
    public float[] Position
    {
      get
      {
        // Position is three floats, x, y and z. A caller-supplied array for the setter is passed
        // through as is, with no length check.
        float[] pos = new float [3];

        WrapperWindowsVector.get_lightsrc_position (m_ptr, pos);

        return pos;
      }
      set
      {
        int retval = WrapperWindowsVector.set_lightsrc_position (m_ptr, value);
      }
    }

    /// <summary>The light direction.</summary>   
    public float[] Direction
    {
      get
      {
        float[] dir = new float [3];

        WrapperWindowsVector.get_lightsrc_direction (m_ptr, dir);

        return dir;
      }
      set
      {
        WrapperWindowsVector.set_lightsrc_direction (m_ptr, value);
      }
    }

    /// <summary>The light's ambient color.</summary>   
    public float[] AmbientColor
    {
      get
      {
        // Colors here hold four floats, while the view's ambient color below holds three.
        float[] dir = new float [4];

        WrapperWindowsVector.get_lightsrc_ambient (m_ptr, dir);

        return dir;
      }
      set
      {
        int retval = WrapperWindowsVector.set_lightsrc_ambient (m_ptr, value);
      }
    }

    /// <summary>The light's diffuse color.</summary>   
    public float[] DiffuseColor
    {
      get
      {
        float[] dir = new float [4];

        WrapperWindowsVector.get_lightsrc_diffuse (m_ptr, dir);

        return dir;
      }
      set
      {
        int retval = WrapperWindowsVector.set_lightsrc_diffuse (m_ptr, value);
      }
    }

    /// <summary>The light's specular color.</summary>   
    public float[] SpecularColor
    {
      get
      {
        float[] dir = new float [4];

        WrapperWindowsVector.get_lightsrc_specular (m_ptr, dir);

        return dir;
      }
      set
      {
        WrapperWindowsVector.set_lightsrc_specular (m_ptr, value);
      }
    }

    /// <summary>The light's exponent coefficient.</summary>   
    public float Exponent
    {
      get
      {
        float retval = 0;
        WrapperWindowsVector.get_lightsrc_exponent (m_ptr, ref retval);

        return retval;
      }
      set
      {
        WrapperWindowsVector.set_lightsrc_exponent (m_ptr, value);
      }
    }

    /// <summary>The light source's cutoff angle.</summary>   
    public float CutoffAngle
    {
      get
      {
        float retval = 0;
        WrapperWindowsVector.get_lightsrc_cutoff (m_ptr, ref retval);

        return retval;
      }
      set
      {
        WrapperWindowsVector.set_lightsrc_cutoff (m_ptr, value);
      }
    }

    /// <summary>This method retrieves a light source attenuation coefficient.</summary>
    /// <param name="constantFactor">The constant attenuation coefficient to be retrieved.</param>
    /// <param name="linearFactor">The linear attenuation coefficient to be retrieved.</param>
    /// <param name="quadraticFactor">The quadratic attenuation coefficient to be retrieved.</param> 
    public void GetAttenuation (ref float constantFactor, ref float linearFactor, ref float quadraticFactor)
    {
      WrapperWindowsVector.get_attenuate_coeff (m_ptr, ref constantFactor, ref linearFactor, ref quadraticFactor);
    }

    /// <summary>This method sets a light source attenuation coefficient.</summary>
    /// <param name="constantFactor">The constant attenuation coefficient to be set.</param>
    /// <param name="linearFactor">The linear attenuation coefficient to be set.</param>
    /// <param name="quadraticFactor">The quadratic attenuation coefficient to be set.</param>
    public void SetAttenuation (float constantFactor, float linearFactor, float quadraticFactor)
    {
      int retval = WrapperWindowsVector.set_attenuate_coeff (m_ptr, constantFactor, linearFactor, quadraticFactor);
    }
  }

  #endregion

  #region ImGearVectorView class definition

  /// <summary>This class is used to manage view object.</summary>    
  public class ImGearVectorView : ImGearVectorObject
  {
    internal ImGearVectorView (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method rotates a view. This changes the view's matrix.</summary>
    /// <param name="angle">The angle (in degrees) to rotate about a specified axis.</param>
    /// <param name="vectorX">X component of the vector specifying the axis to rotate about.</param>
    /// <param name="vectorY">Y component of the vector specifying the axis to rotate about.</param>
    /// <param name="vectorZ">Z component of the vector specifying the axis to rotate about.</param>
    /// <param name="rotateAboutLookPoint">Specifies whether view's look point should act as an origin for calculating the rotation. Setting this to true will call GetLookPoint on the view and rotate about the view's look point.</param>
    public void Rotate (float angle, float vectorX, float vectorY, float vectorZ, bool rotateAboutLookPoint)
    {
      // Rotating about the look point is encoded as -1 for true and 0 for false.
      WrapperWindowsVector.rotate_view (m_ptr, angle, vectorX, vectorY, vectorZ, rotateAboutLookPoint ? -1 : 0);
    }

    /// <summary>Offsets a view in world coordinates.</summary>
    /// <param name="offsetX">The offset, in world units, along the world space's X axis.</param>
    /// <param name="offsetY">The offset, in world units, along the world space's Y axis.</param>
    /// <param name="offsetZ">The offset, in world units, along the world space's Z axis.</param> 
    public void Move (float offsetX, float offsetY, float offsetZ)
    {
      WrapperWindowsVector.move_view (m_ptr, offsetX, offsetY, offsetZ);
    }

    /// <summary>Offsets a view in world coordinates.</summary>
    /// <param name="offsetX">The offset, in world units, along the world space's X axis.</param>
    /// <param name="offsetY">The offset, in world units, along the world space's Y axis.</param>
    /// <param name="offsetZ">The offset, in world units, along the world space's Z axis.</param> 
    internal void _Move (float offsetX, float offsetY, float offsetZ)
    {
      int retval = WrapperWindowsVector.move_view (m_ptr, offsetX, offsetY, offsetZ);
    }

    /// <summary>Scales a view by specified factors in each axis.</summary> 
    /// <param name="scaleX">The scale factor along the X axis.</param>
    /// <param name="scaleY">The scale factor along the Y axis.</param>
    /// <param name="scaleZ">The scale factor along the Z axis.</param>
    public void Scale (float scaleX, float scaleY, float scaleZ)
    {
      WrapperWindowsVector.scale_view (m_ptr, scaleX, scaleY, scaleZ);
    }

    /// <summary> Returns the view's matrix.</summary>           
    public float[] GetMatrix ()
    {
      // View matrices are 4 x 4, returned as a flat 16-float array.
      float[] matrix = new float [16];

      int retval = WrapperWindowsVector.get_view_matrix (m_ptr, matrix);

      return matrix;
    }

    /// <summary> Retrieves a view's look point.</summary>        
    public ImGearVectorPoint3D GetLookPoint ()
    {
      ImGearVectorPoint3D lookPoint = new ImGearVectorPoint3D ();
      // The struct is passed by reference so native code fills it in place.
      int retval = WrapperWindowsVector.get_view_lookpoint (m_ptr, ref lookPoint);

      return lookPoint;
    }

    /// <summary> Sets a view's look point.</summary>
    /// <param name="value">The view's new look point.</param>    
    public void SetLookPoint (ImGearVectorPoint3D value)
    {
      // The value is passed by reference to match the native signature. It is a local copy, so the
      // caller's point is unchanged.
      int retval = WrapperWindowsVector.put_view_lookpoint (m_ptr, ref value);
    }

    /// <summary>Adjust the view's translation, scale, and matrix based on the view's minmax, onscreen area, focus, and current matrix.</summary>        
    public void Adjust ()
    {
      int retval = WrapperWindowsVector.adjust_view (m_ptr);
    }

    /// <summary> Sets a view's matrix values.</summary>
    /// <param name="matrix">The 4 X 4 transformation matrix that will replace the current view matrix.</param>     
    public void SetMatrix (float[] matrix)
    {
      int retval = WrapperWindowsVector.set_view_matrix (m_ptr, matrix);
    }

    /// <summary> Returns the color used to paint a view's background.</summary>        
    public ImGearVectorColor GetBkGnd ()
    {
      ImGearVectorColor backgroundColor = new ImGearVectorColor ();

      WrapperWindowsVector.get_view_bkgnd (m_ptr, ref backgroundColor);

      return backgroundColor;
    }

    /// <summary> Sets the color used to paint a view's background.</summary>
    /// <param name="backgroundColor">The new color to paint the view's background.</param>     
    public void SetBkGnd (ImGearVectorColor backgroundColor)
    {
      int retval = WrapperWindowsVector.set_view_bkgnd (m_ptr, backgroundColor);
    }

    /// <summary>This method retrieves a view's name.</summary>
    /// <returns>If successful, this method returns the name of the view.</returns>
    public string GetName ()
    {
      byte[] viewName = new byte[1024];
      char[] strChar = new char[1024];

      int retval = WrapperWindowsVector.get_view_name (m_ptr, viewName, viewName.Length);

      int i = 0;
      // The buffer is scanned up to the first zero byte. Each byte maps to the char with the same
      // code, so only single-byte values come through unchanged.
      for (; i < viewName.Length; ++i)
      {
        strChar[i] = (char) viewName[i];
        // The terminating zero is copied but excluded from the result because i stops on it. If no
        // zero appears in 1024 bytes, all 1024 bytes are returned.
        if (viewName[i] == 0)
          break;
      }

      // A zero in the first byte gives an empty string.
      return (new string (strChar, 0, i));
    }

    /// <summary>This method sets a view's name.</summary>
    /// <param name="viewName">The new name for the view.</param>
    public void SetName (string viewName)
    {
      // A null viewName throws here before any native call.
      char[] strChar = viewName.ToCharArray ();
      // One extra byte is reserved for the zero terminator. For example, "Top" becomes four bytes:
      // three chars plus 0.
      byte[] viewNameByteArray = new byte[strChar.Length + 1];

      int i = 0;
      // Each char is narrowed to its low byte by the cast, so chars above 255 keep only their low
      // 8 bits.
      for (; i < strChar.Length; ++i)
        viewNameByteArray[i] = (byte) strChar[i];

      // After the loop, i equals strChar.Length, so this writes the terminator into the reserved
      // last slot.
      viewNameByteArray[i] = 0;

      int retval = WrapperWindowsVector.set_view_name (m_ptr, viewNameByteArray);
    }

    /// <summary>This method retrieves a view's focus length.</summary>
    /// <returns>If successful, this method returns the focus length of this view.</returns>
    public float Focus
    {
      get
      {
        float retval = 0;
        WrapperWindowsVector.get_view_focus (m_ptr, ref retval);

        return retval;
      }
      set
      {
        WrapperWindowsVector.set_view_focus (m_ptr, value);
      }
    }

    /// <summary> This method retrieves a view's minmax values.</summary>        
    public ImGearVectorMinMax GetMinMax ()
    {
      ImGearVectorMinMax bounds = new ImGearVectorMinMax ();

      WrapperWindowsVector.get_view_minmax (m_ptr, ref bounds);

      return bounds;
    }

    /// <summary> This method sets a view's minmax values.</summary>
    /// <param name="bounds">A pointer to an ImGearVectorMinMax structure containing the minimum and maximum values in world space coordinates for this view.</param>
    public void SetMinMax (ImGearVectorMinMax bounds)
    {
      int retval = WrapperWindowsVector.set_view_minmax (m_ptr, ref bounds);
    }

    /// <summary>This property determines whether view contains hidden layers.</summary>        
    public bool DisplayHiddenLayers
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_view_showhidden (m_ptr, ref retval);
        return retval == 0 ? false : true;
      }
      set
      {
        // Showing hidden layers is sent as -1 for true and 0 for false.
        int retval = WrapperWindowsVector.set_view_showhidden (m_ptr, value ? -1 : 0);
      }
    }

    /// <summary> This property sets the view's contents (e.g. ImGearVectorLayer).</summary>
    public ImGearVectorEntity Content
    {
      get
      {
        IntPtr retval = IntPtr.Zero;
        WrapperWindowsVector.get_view_content (m_ptr, ref retval);

        // The raw handle is turned into an entity wrapper by a shared helper, so the concrete
        // subclass depends on that helper.
        return global::A.HEE.A (retval);
      }
      set
      {
        // A null value throws a NullReferenceException here because m_ptr is read from it.
        WrapperWindowsVector.put_view_content (m_ptr, value.m_ptr);
      }
    }

    /// <summary>This property determines whether view is lit or not.</summary>        
    public bool LightingEnabled
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_view_lighting (m_ptr, ref retval);
        return retval == 0 ? false : true;
      }
      set
      {
        // Lighting is sent as -1 for true and 0 for false.
        int retval = WrapperWindowsVector.set_view_lighting (m_ptr, value ? -1 : 0);
      }
    }

    /// <summary>This property gets maximum number of light sources the view supports.</summary>        
    public int MaxLights
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_view_maxlights (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method retrieves a light source associated with a view.</summary>
    /// <param name="index">The light source's identifier.</param>    
    /// <returns>Returns an ImGearVectorLightSource object if successful; null otherwise.</returns>
    public ImGearVectorLightSource GetLightSource (int index)
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_view_lightsrc (m_ptr, index, ref retval);

      // A zero handle is mapped to null so callers can detect an index with no light.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorLightSource (retval);
    }

    /// <summary> This property retrieves a view's ambient (constant) lighting.</summary>
    public float[] AmbientColor
    {
      get
      {
        // The view ambient color is three floats, one fewer than the light source colors.
        float[] color = new float [3];

        WrapperWindowsVector.get_view_ambient (m_ptr, color);

        return color;
      }
      set
      {
        WrapperWindowsVector.set_view_ambient (m_ptr, value);
      }
    }

    /// <summary>Transforms the specified coordinates into screen coordinates using the transform view's view_matrix.</summary>
    /// <param name="worldCoordinates">A collection of 3D points in world coordinates to convert to screen view coordinates.</param>
    /// <returns>An array of resulting points in screen coordinates corresponding to the entered world coordinates.</returns>
    public System.Drawing.Point[] ToScreen (ImGearVectorPoint3D[] worldCoordinates)
    {
      // Points are flattened into consecutive x, y, z triples for the native call. For example,
      // two points give a six-float array laid out as x0, y0, z0, x1, y1, z1.
      float[] inPnts = new float [worldCoordinates.Length * 3];

      int indx = 0, counter = 0;
      for (; indx < worldCoordinates.Length; indx++)
      {
        inPnts[counter++] = worldCoordinates[indx].m_x;
        inPnts[counter++] = worldCoordinates[indx].m_y;
        inPnts[counter++] = worldCoordinates[indx].m_z;
      }

      // The output buffer gets three ints per point, the same length as the input. Only the first
      // two ints per point are read back below.
      int[] outPnts = new int [inPnts.Length];

      // The point count passed here is the number of points, not the float count. For example, two
      // points pass 2 while inPnts holds 6 floats.
      int retval = WrapperWindowsVector.project_view (m_ptr, inPnts, worldCoordinates.Length, outPnts);

      System.Drawing.Point[] points = new System.Drawing.Point [worldCoordinates.Length];
      // The counter advances by two per point, so screen results are read as packed X, Y pairs
      // from the start of outPnts. For example, point 1 takes outPnts[2] and outPnts[3].
      for (indx = 0, counter = 0; indx < worldCoordinates.Length; ++indx)
      {
        points[indx].X = outPnts[counter++];
        points[indx].Y = outPnts[counter++];
      }

      return points;
    }

    /// <summary> Determines whether front faces or back faces will be culled.</summary>
    public ImGearVectCullFace CullFace
    {
      get
      {
        ImGearVectCullFace retFace;
        WrapperWindowsVector.get_view_cullface (m_ptr, out retFace);

        return retFace;
      }
      set
      {
        int retval = WrapperWindowsVector.set_view_cullface (m_ptr, value);
      }
    }
  }

  #endregion

  #region ImGearVectorLayer class definition

  /// <summary>This class is used to manage layer object.</summary>    
  public class ImGearVectorLayer : ImGearVectorObject
  {
    internal ImGearVectorLayer (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method sets or gets a layer's name.</summary>
    /// <returns>The layer's name.</returns>
    public string Name
    {
      get
      {
        // The name is read into a fixed 1024-byte buffer, so longer native names are cut to that
        // size.
        byte[] layerName = new byte[1024];
        // The length passed matches the buffer size so the native side does not write past it.
        int retval = WrapperWindowsVector.get_layer_name (m_ptr, layerName, 1024);

        return global::A.HEE.B (layerName);
      }
      set
      {
        WrapperWindowsVector.put_layer_name (this.m_ptr, value);
      }
    }

    /// <summary>This method gets the color to draw entities on a layer.</summary> 
    /// <returns>The draw color.</returns>
    public ImGearVectorColorEx GetDrawColor ()
    {
      ImGearVectorColorEx color = new ImGearVectorColorEx ();

      int retval = WrapperWindowsVector.get_layer_drawcolor (m_ptr, ref color);

      return color;
    }

    /// <summary> This method sets the color to draw entities on a layer.</summary> 
    /// <param name="color">The draw color.</param>
    public void SetDrawColor (ImGearVectorColorEx color)
    {
      WrapperWindowsVector.put_layer_drawcolor (m_ptr, ref color);
    }

    /// <summary>This method gets the color layer entities will be filled.</summary> 
    /// <returns>The color with which the layer entities will be filled.</returns>
    public ImGearVectorColorEx GetFillColor ()
    {
      ImGearVectorColorEx color = new ImGearVectorColorEx ();

      int retval = WrapperWindowsVector.get_layer_fillcolor (m_ptr, ref color);

      return color;
    }

    /// <summary>This method sets the fill color of the layer entities.</summary>
    /// <param name="value">The color with which the layer entities will be filled.</param>
    public void SetFillColor (ImGearVectorColorEx value)
    {
      int retval = WrapperWindowsVector.put_layer_fillcolor (m_ptr, ref value);
    }

    /// <summary>This method retrieves/sets the index of the layer's linetypes collection associated with the layer entities.</summary>
    /// <returns>The layer's linetypes collection's index.</returns>
    public int LinetypeIndex
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_layer_linetypeIndex (m_ptr, ref retval);

        return retval;
      }
      set
      {
        WrapperWindowsVector.put_layer_linetypeIndex (m_ptr, value);
      }
    }

    /// <summary>This method retrieves/sets the index of the layer's filltypes collection associated with the layer entities.</summary>
    /// <returns>The layer's filltypes collection index.</returns>
    public int FilltypeIndex
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_layer_filltypeIndex (m_ptr, ref retval);
        return retval;
      }
      set
      {
        WrapperWindowsVector.put_layer_filltypeIndex (m_ptr, value);
      }
    }

    /// <summary>This method retrieves/sets the thickness of all of the lines in the layer in pixels.</summary>
    /// <returns>The layer's basic and hatch entity's thickness in pixels.</returns>
    public float LineThickness
    {
      get
      {
        float retval = 0;
        WrapperWindowsVector.get_layer_linethickness (m_ptr, ref retval);

        return retval;
      }
      set
      {
        int retval = WrapperWindowsVector.put_layer_linethickness (m_ptr, value);
      }
    }

    /// <summary>This method copies entities on the source layer to the destination layer.</summary>
    /// <param name="destinationLayer">The layer to copy the entities of the source layer</param>
    public void CopyTo (ImGearVectorLayer destinationLayer)
    {
      // A null destination layer throws before the native call.
      int retval = WrapperWindowsVector.copy_layer (m_ptr, destinationLayer.m_ptr);
    }
  }

  #endregion

  #region ImGearVectorFloatCont class definition

  /// <summary>This class is used to manage ImGearVectorFloatCont objects.</summary>    
  public class ImGearVectorFloatCont : ImGearVectorObject
  {
    internal ImGearVectorFloatCont (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This property returns the number of floating point values contained by this container.</summary>        
    public int Count
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_fltcont_count (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary> This method adds a new floating point value into the float container.</summary>
    /// <param name="value">floating point value to be added to the end of the container.</param>
    public void AddValue (float value)
    {
      WrapperWindowsVector.add_fltcont_val (m_ptr, value);
    }

    /// <summary> This method inserts a new floating-point value into the container.</summary>
    /// <param name="position">position of the container's contents where the new value is to be inserted at.</param>
    /// <param name="value">floating point value to be inserted at the specified position in the container.</param>
    public void InsertValue (int position, float value)
    {
      // Inserting a value shifts the value at position and all later values up by one.
      WrapperWindowsVector.ins_fltcont_val (m_ptr, position, value);
    }

    /// <summary>This method returns the floating point value at a specified position.</summary>
    /// <param name="position">Position of the value to be retrieved.</param>    
    public float GetValue (int position)
    {
      float ret = 0;
      int retval = WrapperWindowsVector.get_fltcont_val (m_ptr, position, ref ret);

      return ret;
    }

    /// <summary>This method sets the floating-point value at a specified position.</summary>
    /// <param name="position">position of the container at which a new floating point value will be set.</param>
    /// <param name="value">the value of the container's content at the position specified.</param>
    public void SetValue (int position, float value)
    {
      int ret = WrapperWindowsVector.put_fltcont_val (m_ptr, position, value);
    }

    /// <summary>This method removes the float data at a specified position.</summary>
    /// <param name="position">Position to remove the float data.</param>    
    public void RemoveValue (int position)
    {
      // Removing a value shifts later positions down by one.
      int ret = WrapperWindowsVector.rem_fltcont_val (this.m_ptr, position);
    }

    /// <summary>This method removes all the float data elements from the container. </summary>    
    public void Clear ()
    {
      int ret = WrapperWindowsVector.clear_fltcont (this.m_ptr);
    }
  }

  #endregion

  #region ImGearVectorVertexCont class definition

  /// <summary>This class is used to manage vertex container objects.</summary>    
  public class ImGearVectorVertexCont : ImGearVectorObject
  {
    internal ImGearVectorVertexCont (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method initializes the number of items in this vertex container.</summary>    
    public void Init (int vertexCount)
    {
      // This sets the vertex count up front. Indices used with GetVertex and SetVertex must stay
      // below Count.
      int retval = WrapperWindowsVector.init_vertexcont (m_ptr, vertexCount);
    }

    /// <summary>This property returns the number of items (vertices) in the vertex container</summary>
    public int Count
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_vertexcont_count (this.m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method creates a new vertex element, append to the end of the container, with preset defaults.</summary>
    public int CreateVertex ()
    {
      int retval = 0;
      // The native call reports a value for the appended vertex, which is returned unchanged.
      WrapperWindowsVector.create_vertex (m_ptr, ref retval);

      return retval;
    }

    /// <summary> This method gets a vertex at a specified position in the vertex container.</summary>            
    /// <remarks>The index must be less than the value returned from GetVertexCount.</remarks>
    public ImGearVectorVertex GetVertex (int index)
    {
      ImGearVectorVertex vertexValue = new ImGearVectorVertex ();

      WrapperWindowsVector.get_vertexcont_value (m_ptr, index, ref vertexValue);

      return vertexValue;
    }

    /// <summary> This method sets a vertex at a specified position in the vertex container.</summary>            
    /// <param name="index">index specifying the vertex to set.</param>               
    /// <param name="vertexValue">The vertex to set.</param>
    /// <remarks>The index must be less than the value returned from GetVertexCount.</remarks>
    public void SetVertex (int index, ImGearVectorVertex vertexValue)
    {
      int retval = WrapperWindowsVector.set_vertexcont_value (m_ptr, index, ref vertexValue);
    }

    /// <summary>This method clears the vertex container.</summary> 
    public void Clear ()
    {
      int retval = WrapperWindowsVector.clear_vertexcont (m_ptr);
    }

    /// <summary> This method gets the vertex attribute type.</summary>
    /// <param name="index">index specifying the vertex whose attribute value to get.</param>   
    /// <remarks>The index must be less than the value returned from GetVertexCount.</remarks>
    /// <returns>Returns the selected vertex attribute type.</returns>
    public ImGearVectVertexData GetAttribType (int index)
    {
      // The native call returns type and value together. This method keeps only the type, and
      // GetAttribValue keeps only the value, so reading both costs two native calls.
      float attributeValue = 0;
      // NONE is what callers see if the native call leaves the type unwritten.
      ImGearVectVertexData attributeType = ImGearVectVertexData.NONE;

      int retval = WrapperWindowsVector.get_vertexcont_attrib (m_ptr, index, ref attributeType, ref attributeValue);

      return attributeType;
    }

    /// <summary> This method retrieves the vertex attribute value.</summary>
    /// <param name="index">index specifying the vertex whose attribute value to get.</param> 
    /// <remarks>The index must be less than the value returned from GetVertexCount.</remarks>
    /// <returns>Returns the selected vertex attribute value.</returns>  
    public float GetAttribValue (int index)
    {
      // This shares the native call with GetAttribType but returns only the value.
      float attributeValue = 0;
      ImGearVectVertexData attributeType = ImGearVectVertexData.NONE;

      int retval = WrapperWindowsVector.get_vertexcont_attrib (m_ptr, index, ref attributeType, ref attributeValue);

      return attributeValue;
    }

    /// <summary>This method sets a vertex attribute.</summary>
    /// <param name="index">index specifying the vertex to set.</param>   
    /// <param name="attributeType">attributes to set for the vertex.</param>
    /// <param name="attributeValue">The attribute's value.</param>
    /// <remarks>The index must be less than the value returned from GetVertexCount.</remarks>
    public void SetAttrib (int index, ImGearVectVertexData attributeType, float attributeValue)
    {
      int retval = WrapperWindowsVector.set_vertexcont_attrib (m_ptr, index, attributeType, attributeValue);
    }

    /// <summary>
    /// Gets a value indicating whether the specified vertex indicates that a "moveto" will be occuring
    /// between this vertex and the next.  This can be used for polygons in a shape, or to indicate floating
    /// letters in a font.
    /// </summary>
    /// <returns>True if there will be a "moveto" before the next vertex.</returns>
    public bool GetHidden (int index)
    {
      int ret = 0;
      WrapperWindowsVector.get_vertexcont_hidden (this.m_ptr, index, ref ret);

      // Any nonzero value marks a moveto after this vertex.
      return ret == 0 ? false : true;
    }

    /// <summary>
    /// Set whether a vertex indicates that a "moveto" will be occuring between this vertex
    /// and the next.
    /// </summary>
    public void SetHidden (int index, bool hidden)
    {
      // Hidden is sent as -1 for true and 0 for false.
      int ret = WrapperWindowsVector.set_vertexcont_hidden (this.m_ptr, index, hidden ? -1 : 0);
    }
  }

  #endregion

  #region ImGearVectorLinetype class definition

  /// <summary>This class is used to manage linetype objects.</summary>    
  public class ImGearVectorLinetype : ImGearVectorObject
  {
    internal ImGearVectorLinetype (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This property retrieves a linetype's pattern.</summary>
    /// <returns>The pattern. Positive bits indicate "pen down" positions; negative indicate wrap to next word, with bit 0 = LSB, only 16 bits of patterns used.</returns>
    public int Pattern
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_linetype_pattern (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method retrieves the length of a linetype's pattern.</summary>
    /// <returns>The pattern length.</returns>
    public float Patternlen
    {
      get
      {
        float retval = 0;
        WrapperWindowsVector.get_linetype_patternLength (m_ptr, ref retval);

        return retval;
      }
    }
  }

  #endregion

  #region ImGearVectorHatchline class definition

  /// <summary>This class is used to manage hatchline objects.</summary>    
  public class ImGearVectorHatchline : ImGearVectorObject
  {
    internal ImGearVectorHatchline (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method gets a hatchline's base point.</summary>  
    /// <returns>The hatchline's base point.</returns>  
    public ImGearVectorPoint2D GetBasePoint ()
    {
      ImGearVectorPoint2D ret = new ImGearVectorPoint2D ();

      int retval = WrapperWindowsVector.get_hatchline_basePoint (m_ptr, ref ret);

      return ret;
    }

    /// <summary>This method sets a hatchline's base point.</summary>    
    /// <param name="value">The hatchline's base point.</param>
    public void SetBasePoint (ImGearVectorPoint2D value)
    {
      WrapperWindowsVector.put_hatchline_basePoint (m_ptr, ref value);
    }

    /// <summary>This method retrieves a hatchline's offset.</summary>
    /// <returns>The hatchline's offset.</returns>  
    public ImGearVectorPoint2D GetOffset ()
    {
      ImGearVectorPoint2D ret = new ImGearVectorPoint2D ();

      WrapperWindowsVector.get_hatchline_offset (m_ptr, ref ret);

      return ret;
    }

    /// <summary>This method sets a hatchline's offset.</summary>    
    /// <param name="value">The hatchline's offset.</param>
    public void SetOffset (ImGearVectorPoint2D value)
    {
      WrapperWindowsVector.put_hatchline_offset (m_ptr, ref value);
    }

    /// <summary>This property retrieves a hatchline's angle.</summary>    
    /// <returns>The hatchline's angle.</returns>
    public float LineAngle
    {
      get
      {
        float ret = 0;
        int retval = WrapperWindowsVector.get_hatchline_angle (m_ptr, ref ret);

        return ret;
      }
      set
      {
        WrapperWindowsVector.put_hatchline_angle (m_ptr, value);
      }
    }

    /// <summary>This method retrieves a hatchline's pattern.</summary>    
    /// <returns>Returns the hatchline's pattern.</returns>
    public ImGearVectorFloatCont GetPattern ()
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_hatchline_pattern (m_ptr, ref retval);

      // A zero handle means there is no pattern container, and it is reported as null.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorFloatCont (retval);
    }
  }

  #endregion

  #region ImGearVectorHatch class definition

  /// <summary>This class is used to manage hatch objects.</summary>    
  public class ImGearVectorHatch : ImGearVectorObject
  {
    internal ImGearVectorHatch (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This property retrieves the number of hatchlines in a hatch.</summary>        
    public int LineCount
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_hatch_linecount (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method creates and appends a new hatchline to the end of a hatch.</summary>
    /// <returns>Returns a newly created ImGearVectorHatchline object.</returns>
    public ImGearVectorHatchline CreateLine ()
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.create_hatchline (m_ptr, ref retval);

      // If the native code creates no hatchline, the method returns null rather than a wrapper
      // around a zero handle.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorHatchline (retval);
    }

    /// <summary>This method retrieves a hatchline at the specified index within a hatch.</summary>
    /// <param name="index">The index of the hatchline to be retrieved.</param>    
    /// <returns>Return the ImGearVectorHatchline object at the specified index.</returns>
    public ImGearVectorHatchline GetLine (int index)
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_hatch_line (m_ptr, index, ref retval);

      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorHatchline (retval);
    }

    /// <summary>This method deletes a hatchline at the specified index within a hatch</summary>
    /// <param name="index">The index of the hatchline to be deleted.</param>    
    public void DeleteLine (int index)
    {
      WrapperWindowsVector.delete_hatchline (m_ptr, index);
    }
  }

  #endregion

  #region ImGearVectorGradient classes definitions

  /// <summary>This class is used to serve as a base for ImGearVectorLinear and ImGearVectorRadial objects.</summary>    
  public abstract class ImGearVectorGradient : ImGearVectorObject
  {
    internal ImGearVectorGradient (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method retrieves a gradient's name.</summary>
    /// <returns>The gradient's name.</returns>
    public string GetName ()
    {
      byte[] gradName = new byte[1024];
      char[] strChar = new char[1024];

      WrapperWindowsVector.get_gradient_name (m_ptr, gradName, gradName.Length);
      int i = 0;
      // The same zero-terminated, one-byte-per-char conversion is used as for view names. A full
      // 1024-byte buffer without a zero returns all 1024 chars.
      for (; i < gradName.Length; ++i)
      {
        strChar[i] = (char) gradName[i];
        if (gradName[i] == 0)
          break;
      }
      return (new string (strChar, 0, i));
    }

    /// <summary>This method retrieves the gradient stop count associated with this gradient.</summary>
    /// <returns>The stop count associated with this gradient.</returns>
    public int GetStopCount ()
    {
      int retval = 0;
      WrapperWindowsVector.get_gradient_stopcount (m_ptr, ref retval);

      return retval;
    }

    /// <summary>Specifies the method to be used to fill gradient areas outside the gradient boundries.</summary>
    public ImGearVectGradientSpreadMethod SpreadMethod
    {
      get
      {
        // Pad is what callers see if the native call leaves the value unwritten.
        ImGearVectGradientSpreadMethod spreadMethod = ImGearVectGradientSpreadMethod.Pad;
        int retval = WrapperWindowsVector.get_gradient_spreadmethod (m_ptr, ref spreadMethod);

        return spreadMethod;
      }
      set
      {
        WrapperWindowsVector.put_gradient_spreadmethod (m_ptr, value);
      }
    }

    /// <summary>This method retrieves a gradient's matrix.</summary>
    /// <returns>The gradient's matrix.</returns>
    public float[] GetMatrix ()
    {
      // The gradient matrix is 4 x 4, flattened to 16 floats.
      float[] colorMatrix = new float [16];

      WrapperWindowsVector.get_gradient_matrix (m_ptr, colorMatrix);

      return colorMatrix;
    }

    /// <summary>This method sets a gradient's matrix.</summary>
    /// <param name="matrix">The 4 X 4 transformation matrix to replace the current gradient transformation matrix.</param>
    public void SetMatrix (float[] matrix)
    {
      WrapperWindowsVector.put_gradient_matrix (m_ptr, matrix);
    }

    /// <summary>This method adds a new gradient stop to a gradient.</summary>
    /// <param name="offset">Specifies where between the start and end points the stop should be set - ranges from 0.0 at the start to 1.0 at the end points.</param>
    /// <param name="color">The color at the specified stop.</param>
    public void AddStop (float offset, ImGearVectorColorEx color)
    {
      // Offset is expected to lie in the range 0.0 to 1.0 along the gradient vector.
      int retval = WrapperWindowsVector.add_gradient_stop (m_ptr, offset, color);
    }

    /// <summary>This method removes a gradient stop associated with specified gradient.</summary>
    /// <param name="index">Specifies the stop to remove from the gradient's list of stops.</param>
    public void RemoveStop (int index)
    {
      // Removing a stop shifts the indices of later stops down by one. For example, removing index
      // 0 makes the old index 1 the new index 0.
      WrapperWindowsVector.del_gradient_stop (m_ptr, index);
    }

    /// <summary>This method gets a stop offset associated with this gradient;</summary>
    /// <param name="index">Specifies the stop's index associated with the gradient's list of stops.</param>
    /// <returns>Returns the stop offset.</returns>
    public float GetStopOffset (int index)
    {
      float retval = 0;

      int ret = WrapperWindowsVector.get_gradient_stop (m_ptr, index, ref retval);

      return retval;
    }

    /// <summary>This method sets a stop offset, associated with this gradient.</summary>
    /// <param name="index">Specifies the stop's index associated with the gradient's list of stops.</param>
    /// <param name="offset">Specifies where between the start and end points the stop is located - ranges from 0.0 at the start to 1.0 at the end points.</param>
    public void SetStopOffset (int index, float offset)
    {
      WrapperWindowsVector.put_gradient_stop_offset (m_ptr, index, offset);
    }

    /// <summary>This method gets a color of the stop, associated with this gradient.</summary>
    /// <param name="index">The stop's index associated with the gradient's list of stops.</param>
    /// <returns>Returns the stop color.</returns>
    public ImGearVectorColorEx GetStopColor (int index)
    {
      ImGearVectorColorEx retval = new ImGearVectorColorEx ();
      WrapperWindowsVector.get_gradient_stop_color (m_ptr, index, ref retval);

      return retval;
    }

    /// <summary>This method sets a color of the stop, associated with this gradient.</summary>
    /// <param name="index">The stop's index associated with the gradient's list of stops.</param>
    /// <param name="color">The color with which the gradient end will be filled.</param>
    public void SetStopColor (int index, ImGearVectorColorEx color)
    {
      WrapperWindowsVector.put_gradient_stop_color (m_ptr, index, color);
    }
  }

  /// <summary>This class is used to manage gradient objects with a linear gradient type.</summary>    
  public class ImGearVectorGradientLinear : ImGearVectorGradient
  {
    /// <summary>
    /// The private parameterless constructor keeps callers from creating a wrapper without a
    /// handle.
    /// </summary>
    private ImGearVectorGradientLinear () : base (IntPtr.Zero)
    {
    }

    internal ImGearVectorGradientLinear (IntPtr handle) : base (handle)
    {
    }

    /// <summary>This method gets a gradient's vector.</summary>    
    public void GetVector (ref ImGearVectorPoint3D gradientStart, ref ImGearVectorPoint3D gradientEnd, ref bool isAbsolute)
    {
      int abs = 0;
      int retval = WrapperWindowsVector.get_gradient_vector2 (m_ptr, ref gradientStart, ref gradientEnd, ref abs);

      // Any nonzero native flag is treated as absolute coordinates.
      isAbsolute = (abs == 0 ? false : true);
    }

    /// <summary>This method sets a gradient's vector.</summary>    
    public void SetVector (ImGearVectorPoint3D gradientStart, ImGearVectorPoint3D gradientEnd, bool isAbsolute)
    {
      // Absolute is sent as -1, matching the boolean encoding used throughout.
      int abs = isAbsolute ? -1 : 0;
      int retval = WrapperWindowsVector.put_gradient_vector2 (m_ptr, gradientStart, gradientEnd, abs);
    }
  }

  /// <summary>This class is used to manage gradient objects with a radial gradient type.</summary>    
  public class ImGearVectorGradientRadial : ImGearVectorGradient
  {
    /// <summary>
    /// The private parameterless constructor keeps callers from creating a wrapper without a
    /// handle.
    /// </summary>
    private ImGearVectorGradientRadial () : base (IntPtr.Zero)
    {
    }

    internal ImGearVectorGradientRadial (IntPtr handle)
      : base (handle)
    {
    }

    /// <summary>This method retrieves a gradient's vectors where inner point is a focal point.</summary>
    /// <param name="innerPoint">Focal point of an inner circle.</param>
    /// <param name="outerCenter">Center of an outer circle.</param>
    /// <param name="outerRadius">A radius of an outer circle.</param>
    /// <param name="isAbsolute">Coordinate type specifier.</param>
    public void GetVector (ref ImGearVectorPoint3D innerPoint, ref ImGearVectorPoint3D outerCenter, ref float outerRadius, ref bool isAbsolute)
    {
      int abs = 0;
      WrapperWindowsVector.get_gradient_vector3 (m_ptr, ref innerPoint, ref outerCenter, ref outerRadius, ref abs);

      // Any nonzero native flag is treated as absolute coordinates.
      isAbsolute = (abs == 0 ? false : true);
    }

    /// <summary>This method sets a gradient's vectors where inner point is a focal point.</summary>
    /// <param name="innerPoint">Focal point of an inner circle.</param>
    /// <param name="outerCenter">Center of an outer circle.</param>
    /// <param name="outerRadius">A radius of an outer circle.</param>
    /// <param name="isAbsolute">Coordinate type specifier.</param>
    public void SetVector (ImGearVectorPoint3D innerPoint, ImGearVectorPoint3D outerCenter, float outerRadius, bool isAbsolute)
    {
      int abs = isAbsolute ? -1 : 0;
      int retval = WrapperWindowsVector.put_gradient_vector3 (m_ptr, innerPoint, outerCenter, outerRadius, abs);
    }
  }

  #endregion

  #region ImGearVectorFilltype class definition

  /// <summary>This class is used to manage filltype objects.</summary>    
  public class ImGearVectorFilltype : ImGearVectorObject
  {
    internal ImGearVectorFilltype (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary> Specifies a filltype's pattern - determines how entities are filled.</summary>   
    /// <returns>The filltype's pattern. Can be PATTERN, SOLID, HATCH, or GRADIENT.</returns>
    public ImGearVectFillPattern Pattern
    {
      get
      {
        // SOLID is what callers see if the native call leaves the value unwritten.
        ImGearVectFillPattern retval = ImGearVectFillPattern.SOLID;
        WrapperWindowsVector.get_filltype_pattern (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method retrieves a filltype's hatch; only valid if filltypePattern == IG_VECT_FILL_HATCH.</summary>
    /// <returns>Returns the hatch associated with the filltype.</returns>
    public ImGearVectorHatch GetHatch ()
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_filltype_hatch (m_ptr, ref retval);

      // A zero handle gives null, which is expected when the fill pattern is not HATCH.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorHatch (retval);
    }

    /// <summary>This method gets a filltype's gradient; only valid if filltypePattern == IG_VECT_FILL_GRADIENT.</summary>    
    /// <returns>Returns the gradient associated with this filltype.</returns>
    public ImGearVectorGradient GetGradient ()
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_filltype_gradient (m_ptr, ref retval);

      // A zero handle gives null, which is expected when the fill pattern is not GRADIENT.
      if (retval == IntPtr.Zero)
        return null;

      ImGearVectGradientType type = ImGearVectGradientType.Linear;
      // The native gradient handle carries its own type, so it is read here to pick the managed
      // wrapper. Linear yields ImGearVectorGradientLinear, and every other value yields
      // ImGearVectorGradientRadial. The type starts as Linear, so if the call leaves it untouched
      // the result is a linear wrapper.
      WrapperWindowsVector.get_gradient_gradientType (retval, ref type);

      if (ImGearVectGradientType.Linear == type)
        return new ImGearVectorGradientLinear (retval);

      // Any gradient type other than Linear reaches this line, so radial is the fallback rather
      // than a matched case.
      return new ImGearVectorGradientRadial (retval);
    }
  }

  #endregion

  #region ImGearVectorFont class definition

  /// <summary>This class is used to manage font objects.</summary>    
  public class ImGearVectorFont : ImGearVectorObject
  {
    internal ImGearVectorFont (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This property retrieves a font's typeface.</summary>
    /// <returns>The font's typeface.</returns>
    public string Typeface
    {
      get
      {
        // The typeface goes into a 1024-byte buffer, and its length is passed to bound the native
        // write.
        byte[] typeface = new byte[1024];
        WrapperWindowsVector.get_font_typeface (m_ptr, typeface, typeface.Length);

        return global::A.HEE.B (typeface);
      }
    }

    /// <summary>This property retrieves a font's weight.</summary>
    /// <returns>The font's weight.</returns>
    public int Weight
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_font_weight (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This property determines whether the font is shapes or glyphs.</summary>
    public bool IsVector
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_font_isvector (m_ptr, ref retval);

        return retval == 0 ? false : true;
      }
    }

    /// <summary>This property retrieves a font's glyph count, and set the font's glyph count.</summary>    
    public int GlyphCount
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_font_glyphcount (m_ptr, ref retval);

        return retval;
      }
      set
      {
        // Setting the glyph count changes the valid GetGlyph index range to 0 to value - 1.
        int retval = WrapperWindowsVector.put_font_glyphcount (m_ptr, value);
      }
    }

    /// <summary>This method retrieves a font's glyph.</summary>
    /// <param name="index">The glyph's index value, valid indices range from 0 to GlyphCount -1.</param>    
    /// <returns>Returns the font's glyph.</returns>
    public ImGearVectorVertexCont GetGlyph (int index)
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_font_glyph (m_ptr, index, ref retval);

      // An index outside 0 to GlyphCount - 1 is expected to give a zero handle and so null.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorVertexCont (retval);
    }
  }

  #endregion

  #region ImGearVectorRotation class definition

  /// <summary>This class is used to manage rotation objects.</summary>    
  public class ImGearVectorRotation : ImGearVectorObject
  {
    internal ImGearVectorRotation (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary> This method rotates a rotation.</summary>
    /// <param name="angle">The angle (in degrees) to rotate about a specified axis.</param>
    /// <param name="vectorX">X component of the vector specifying the axis to rotate about.</param>
    /// <param name="vectorY">Y component of the vector specifying the axis to rotate about.</param>
    /// <param name="vectorZ">Z component of the vector specifying the axis to rotate about.</param>
    public void Rotate (float angle, float vectorX, float vectorY, float vectorZ)
    {
      int retval = WrapperWindowsVector.rotate_rotvect (m_ptr, angle, vectorX, vectorY, vectorZ);
    }

    /// <summary>This method gets the rotation matrix</summary>
    /// <returns>The rotation matrix</returns>
    public float[] GetMatrix ()
    {
      // Rotation matrices are 3 x 3, returned as nine floats, unlike the 16-float view, gradient
      // and entity matrices.
      float[] matrix = new float [9];

      int retval = WrapperWindowsVector.get_rotvect_matrix (m_ptr, matrix);

      return matrix;
    }

    /// <summary>This method sets the rotation matrix</summary>
    /// <param name="matrix">The new rotation matrix</param> 
    public void SetMatrix (float[] matrix)
    {
      WrapperWindowsVector.put_rotvect_matrix (m_ptr, matrix);
    }

    /// <summary>This method concatenates a rotation matrix to the current rotation matrix.</summary>       
    /// <param name="matrix">The new rotation matrix to use for concatenation</param>
    public void AddMatrix (float[] matrix)
    {
      // The given 3 x 3 matrix is combined with the current rotation rather than replacing it,
      // unlike SetMatrix.
      WrapperWindowsVector.add_rotvect_matrix (m_ptr, matrix);
    }
  }

  #endregion

  #region ImGearVectorEntity class definition

  /// <summary>This class is used to manage entity objects.</summary>    
  public class ImGearVectorEntity : ImGearVectorObject
  {
    internal ImGearVectorEntity (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method returns an entity's type.</summary> 
    /// <returns>Returns one of the ImGearVectEntities enumerations.</returns>
    public ImGearVectEntities Type
    {
      get
      {
        // UNKNOWN is what callers see if the native call leaves the type unwritten.
        ImGearVectEntities retval = ImGearVectEntities.UNKNOWN;
        WrapperWindowsVector.get_entity_type (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method retrieves/sets an entity's description.</summary>
    /// <returns>The entity's ID.</returns>
    public string Id
    {
      get
      {
        // The Id goes into a 1024-byte buffer with the same fixed bound.
        byte[] entityID = new byte[1024];
        WrapperWindowsVector.get_entity_id (m_ptr, entityID, 1024);

        return global::A.HEE.B (entityID);
      }
      set
      {
        WrapperWindowsVector.put_entity_id (m_ptr, value);
      }
    }

    /// <summary>This method determines whether the entity is selected or deselects it.</summary>
    public bool Selected
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_entity_selected (m_ptr, ref retval);

        return (retval == 0 ? false : true);
      }
      set
      {
        // Selection is sent as -1 for true and 0 for false.
        WrapperWindowsVector.set_entity_selected (m_ptr, value ? -1 : 0);
      }
    }

    /// <summary>This method retrieves an entity's deletion status, or marks it for deletion.</summary>
    /// <returns>Returns true if the entity will be deleted, false if it will not.</returns>
    public bool Deleted
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_entity_deleted (m_ptr, ref retval);

        return retval == 0 ? false : true;
      }
      set
      {
        // Only the deletion mark is set here. The entity stays reachable until native code removes
        // it.
        WrapperWindowsVector.set_entity_deleted (m_ptr, value ? -1 : 0);
      }
    }

    /// <summary>This method gets and sets an entity's parent layer.</summary>
    /// <returns>Returns the entity's layer.</returns>
    public ImGearVectorLayer Layer
    {
      get
      {
        IntPtr retval = IntPtr.Zero;
        int retVal = WrapperWindowsVector.get_entity_layer (m_ptr, ref retval);

        // An entity without a layer gives null.
        if (retval == IntPtr.Zero)
          return null;

        return new ImGearVectorLayer (retval);
      }
      set
      {
        // A null layer throws here when m_ptr is dereferenced.
        int retval = WrapperWindowsVector.put_entity_layer (m_ptr, value.m_ptr);
      }
    }

    /// <summary>This method gets the entity's minmax dimensions in world coordinates.</summary>
    /// <returns>Returns the entity's minmax.</returns>
    public ImGearVectorMinMax GetMinMax ()
    {
      ImGearVectorMinMax ret = new ImGearVectorMinMax ();
      WrapperWindowsVector.get_entity_minmax (m_ptr, ref ret);

      return ret;
    }

    /// <summary>This method copies entity's attributes to the destination entity.</summary>
    /// <param name="destinationEntity">The entity to receive the new attributes.</param>
    public void CopyTo (ImGearVectorEntity destinationEntity)
    {
      // A null destination throws before the native call.
      int retval = WrapperWindowsVector.copy_entity (m_ptr, destinationEntity.m_ptr);
    }

    /// <summary>This method sets an entity's attribute flags to dirty.</summary>
    public void SetDirty ()
    {
      WrapperWindowsVector.set_entity_dirty (m_ptr);
    }

    /// <summary>This method defines what attributes are set for the entity.</summary>
    /// <returns>Returns the entity's attribute flags.</returns>
    public int AttribFlags
    {
      get
      {
        int retval = 0;
        WrapperWindowsVector.get_entity_attribflags (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method removes an entity's attribute.</summary>
    /// <param name="attributeType">The attribute to be removed from the entity.</param>
    public void RemoveAttrib (ImGearVectAttrib attributeType)
    {
      // Removing an attribute changes the flags that AttribFlags reports.
      WrapperWindowsVector.remove_entity_attrib (m_ptr, attributeType);
    }

    /// <summary>This method retrieves an entity's draw attribute.</summary>
    /// <returns>Returns the entity's draw attribute.</returns>
    public ImGearVectorColorEx GetDrawColor ()
    {
      ImGearVectorColorEx retval = new ImGearVectorColorEx ();
      WrapperWindowsVector.get_entity_drawcolor (m_ptr, ref retval);

      return retval;
    }

    /// <summary>This method sets an entity's draw attributes.</summary>    
    /// <param name="value">The draw attribute to assign to the entity.</param>
    public void SetDrawColor (ImGearVectorColorEx value)
    {
      int retval = WrapperWindowsVector.put_entity_drawcolor (m_ptr, ref value);
    }

    /// <summary>This method retrieves an entity's fill attribute.</summary>
    /// <returns>Returns the entity's fill attribute.</returns>
    public ImGearVectorColorEx GetFillColor ()
    {
      ImGearVectorColorEx retval = new ImGearVectorColorEx ();
      int ret = WrapperWindowsVector.get_entity_fillcolor (m_ptr, ref retval);

      return retval;
    }

    /// <summary>This method sets an entity's fill attributes.</summary>    
    /// <param name="value">The fill attribute to assign to the entity.</param>
    public void SetFillColor (ImGearVectorColorEx value)
    {
      int retval = WrapperWindowsVector.put_entity_fillcolor (m_ptr, ref value);
    }

    /// <summary>This method retrieves an entity's linetype.</summary>
    /// <returns>Returns the entity's linetype.</returns>
    public int GetLinetypeIndex ()
    {
      int retval = 0;
      int ret = WrapperWindowsVector.get_entity_linetypeIndex (m_ptr, ref retval);

      return retval;
    }

    /// <summary>This method sets an entity's linetype.</summary>    
    /// <param name="index">The linetype attribute to assign to the entity.</param>
    public void SetLinetypeIndex (int index)
    {
      int retval = WrapperWindowsVector.put_entity_linetypeIndex (m_ptr, index);
    }

    /// <summary>This method retrieves an entity's filltype.</summary>
    /// <returns>Returns the entity's filltype.</returns>
    public int GetFilltypeIndex ()
    {
      int retval = 0;
      int ret = WrapperWindowsVector.get_entity_filltypeIndex (m_ptr, ref retval);

      return retval;
    }

    /// <summary>This method sets an entity's filltype.</summary>    
    /// <param name="index">The filltype attribute to assign to the entity.</param>
    public void SetFilltypeIndex (int index)
    {
      int retval = WrapperWindowsVector.put_entity_filltypeIndex (m_ptr, index);
    }

    /// <summary>This method retrieves an entity's line thickness.</summary>
    /// <returns>Returns the entity's line thickness in world coordinates.</returns>
    public float GetLineThickness ()
    {
      float retval = 0;
      int ret = WrapperWindowsVector.get_entity_linethickness (m_ptr, ref retval);

      return retval;
    }

    /// <summary>This method sets an entity's line thickness</summary>
    /// <param name="value">The new line thickness in world coordinates.</param>
    public void SetLineThickness (float value)
    {
      int retval = WrapperWindowsVector.put_entity_linethickness (m_ptr, value);
    }

    /// <summary>This method offsets an entity's dimensions.</summary>
    /// <param name="offsetX">The offset, in world units, along the world space's X axis.</param>
    /// <param name="offsetY">The offset, in world units, along the world space's Y axis.</param>
    /// <param name="offsetZ">The offset, in world units, along the world space's Z axis.</param> 
    /// <param name="transformBeforeMoving">If TRUE, any matrix transformation will applied to the entity's x,y,z coordinates before offsetting them.
    /// This is the recommended setting. The transformed location points of the entity will be used for the move. If transform before move is false,
    /// the (x,y,z) entity members will be offset only by the move offsets.</param>
    public void Move (float offsetX, float offsetY, float offsetZ, bool transformBeforeMoving)
    {
      // The transform-first flag is sent as -1 for true and 0 for false.
      int retval = WrapperWindowsVector.move_entity (m_ptr, offsetX, offsetY, offsetZ, transformBeforeMoving ? -1 : 0);
    }

    /// <summary>This method scales an entity.</summary>    
    /// <param name="scaleX">The scale factor along the X axis.</param>
    /// <param name="scaleY">The scale factor along the Y axis.</param>
    /// <param name="scaleZ">The scale factor along the Z axis.</param> 
    /// <param name="transformBeforeScaling">If TRUE, any matrix transformation will applied to the entity's x,y,z coordinates before scaling them.
    /// This is the recommended setting. The transformed location points of the entity will be used for the scaling.If transform before move is false, the (x,y,z) entity members will be scaled by the move offsets.</param>
    public void Scale (float scaleX, float scaleY, float scaleZ, bool transformBeforeScaling)
    {
      // The transform-first flag is sent as -1 for true and 0 for false.
      int retval = WrapperWindowsVector.scale_entity (m_ptr, scaleX, scaleY, scaleZ, transformBeforeScaling ? -1 : 0);
    }

    /// <summary>This method rotates an entity.</summary>
    /// <param name="angle">The angle (in degrees) to rotate about a specified axis.</param>
    /// <param name="vectorX">X component of the vector specifying the axis to rotate about.</param>
    /// <param name="vectorY">Y component of the vector specifying the axis to rotate about.</param>
    /// <param name="vectorZ">Z component of the vector specifying the axis to rotate about.</param>
    /// <param name="transformBeforeRotating">If TRUE, any matrix transformation will applied to the entity's x,y,z coordinates before rotating them. This is the recommended setting. The transformed location points of the entity will be used for the rotation. If transform before move is false,
    /// the (x,y,z) entity members will be rotated by the move offsets.</param>
    public void Rotate (float angle, float vectorX, float vectorY, float vectorZ, bool transformBeforeRotating)
    {
      // The transform-first flag is sent as -1 for true and 0 for false.
      int retval = WrapperWindowsVector.rotate_entity (m_ptr, angle, vectorX, vectorY, vectorZ, transformBeforeRotating ? -1 : 0);
    }

    /// <summary>This method gets an entity's transform matrix.</summary>
    /// <returns>Returns the entity's transform matrix.</returns>
    public float[] GetMatrix ()
    {
      // The entity matrix is 4 x 4, flattened to 16 floats.
      float[] matrix = new float [16];

      int retval = WrapperWindowsVector.get_entity_matrix (m_ptr, matrix);

      return matrix;
    }

    /// <summary>This method sets an entity's transform matrix.</summary>
    /// <param name="matrix">The new transform matrix.</param>     
    public void SetMatrix (float[] matrix)
    {
      int retval = WrapperWindowsVector.put_entity_matrix (m_ptr, matrix);
    }
  }

  #endregion

  #region ImGearVectorEntityCont class definition

  /// <summary>This class is used to manage entity container objects.</summary>    
  public class ImGearVectorEntityCont : ImGearVectorObject
  {
    internal ImGearVectorEntityCont (IntPtr handle)
    {
      m_ptr = handle;
    }

    /// <summary>This method retrieves the number of entities within a container.</summary>        
    public int Count
    {
      get
      {
        int retval = 0;
        int val = WrapperWindowsVector.get_entitycont_count (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method appends an entity within a container.</summary>
    /// <param name="entity">Entity to append within container.</param>
    public void AddEntity (ImGearVectorEntity entity)
    {
      // A null entity throws before the native call.
      int retVal = WrapperWindowsVector.add_entitycont_entity (m_ptr, entity.m_ptr);
    }

    /// <summary>This method removes an entity at the specified index.</summary>
    /// <param name="index">The index of the entity to remove. Valid indices range from 0 to GetCount - 1.</param>    
    public void RemoveEntity (int index)
    {
      int retval = WrapperWindowsVector.rem_entitycont_entity (m_ptr, index);
    }

    /// <summary>This method returns an entity at a specified index.</summary>
    /// <param name="index">The zero-based index of the entity to find.</param>    
    /// <returns>Returns an entity object in the container at the specified index.</returns>
    public ImGearVectorEntity GetEntity (int index)
    {
      IntPtr retval = IntPtr.Zero;
      int ret = WrapperWindowsVector.get_entitycont_entity (m_ptr, index, ref retval);

      // The shared helper chooses the wrapper for the handle. Unlike the other getters, this
      // method has no zero-handle check of its own.
      return global::A.HEE.A (retval);
    }

    /// <summary>This method searches the container for a specified pointer to an entity, and return its index if found.</summary>
    /// <param name="entity">Entity to search for.</param>    
    /// <returns>Returns the index of the specified entity, if found, otherwise - -1.</returns>
    public int GetEntityIndex (ImGearVectorEntity entity)
    {
      int retval = 0;
      // Per the doc, -1 means not found. A null entity throws before the native call.
      WrapperWindowsVector.get_entitycont_index (m_ptr, entity.m_ptr, ref retval);

      return retval;
    }
  }

  #endregion

  #region ImGearVectorEntityBlock class definition

  /// <summary>This class is used to manage block entity objects. It is derived from ImGearVectorEntity.</summary>    
  public class ImGearVectorEntityBlock : ImGearVectorEntity
  {
    internal ImGearVectorEntityBlock (IntPtr handle) : base (handle)
    {
    }

    /// <summary>This method retrieves a block entity's container.</summary>    
    /// <returns>Returns the block entity's ImGearVectorEntityCont object.</returns>
    public virtual ImGearVectorEntityCont GetEntityCont ()
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_block_entitycont (m_ptr, ref retval);

      // A block without a container gives null.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorEntityCont (retval);
    }

    /// <summary>This property gets/sets a block entity's name.</summary>
    public string Name
    {
      get
      {
        // The block name goes into a 1024-byte buffer, and its length bounds the native write.
        byte[] name = new byte[1024];
        WrapperWindowsVector.get_block_name (m_ptr, name, name.Length);

        return global::A.HEE.B (name);
      }
      set
      {
        WrapperWindowsVector.put_block_name (this.m_ptr, value);
      }
    }
  }

  #endregion

  #region ImGearVectorEntityInsertion class definition

  /// <summary>This class is used to manage insertion entity objects.</summary>    
  public class ImGearVectorEntityInsertion : ImGearVectorEntity
  {
    internal ImGearVectorEntityInsertion (IntPtr handle)
      : base (handle)
    {
    }

    /// <summary>This property gets/sets an insertion entity's reference block.</summary>
    public ImGearVectorEntity BlockRef
    {
      get
      {
        IntPtr retval = IntPtr.Zero;
        WrapperWindowsVector.get_insertion_blockref (m_ptr, ref retval);

        if (retval == IntPtr.Zero)
          return null;

        // The reference is always wrapped as a block, even though the property is typed as
        // ImGearVectorEntity.
        return new ImGearVectorEntityBlock (retval);
      }
      set
      {
        // A null block throws here. The getter always wraps a non-zero handle as
        // ImGearVectorEntityBlock, whatever the setter was given.
        WrapperWindowsVector.put_insertion_blockref (m_ptr, value.m_ptr);
      }
    }
  }

  #endregion

  #region ImGearVectorEntityEasyline class definition

  /// <summary>This class is used to manage easyline entity objects.</summary>
  public class ImGearVectorEntityEasyline : ImGearVectorEntity
  {
    internal ImGearVectorEntityEasyline (IntPtr handle) : base (handle)
    {
    }

    /// <summary>This method retrieves an easyline's start point within a container.</summary>        
    public ImGearVectorPoint3D GetStartPoint ()
    {
      ImGearVectorPoint3D ret = new ImGearVectorPoint3D ();
      WrapperWindowsVector.get_easyline_startpt (m_ptr, ref ret);

      return ret;
    }

    /// <summary>This method sets an easyline's start point within a container.</summary>
    /// <param name="point">The new easyline entity's start point.</param>    
    public void SetStartPoint (ImGearVectorPoint3D point)
    {
      int retval = WrapperWindowsVector.put_easyline_startpt (m_ptr, ref point);
    }

    /// <summary>This method retrieves an easyline's end point within a container.</summary>
    /// <returns>Returns the easyline's end point.</returns>
    public ImGearVectorPoint3D GetEndPoint ()
    {
      ImGearVectorPoint3D ret = new ImGearVectorPoint3D ();
      WrapperWindowsVector.get_easyline_endpt (m_ptr, ref ret);

      return ret;
    }

    /// <summary>This method sets an easyline's end point.</summary>
    /// <param name="point">The new easyline entity's end point.</param>    
    public void SetEndPoint (ImGearVectorPoint3D point)
    {
      int retval = WrapperWindowsVector.put_easyline_endpt (m_ptr, ref point);
    }
  }

  #endregion

  #region ImGearVectorEntityPolyline class definition

  /// <summary>This class is used to manage polyline entity objects.</summary>    
  public class ImGearVectorEntityPolyline : ImGearVectorEntity
  {
    internal ImGearVectorEntityPolyline (IntPtr handle) : base (handle)
    {
    }

    /// <summary>This method retrieves the vertex container associated with a polyline entity.</summary>        
    /// <returns>Returns polyline entity's vertex container.</returns>
    public ImGearVectorVertexCont GetVertexCont ()
    {
      IntPtr retval = IntPtr.Zero;
      int ret = WrapperWindowsVector.get_polyline_vertexcont (m_ptr, ref retval);

      // Polylines without a vertex container give null.
      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorVertexCont (retval);
    }
  }

  #endregion

  #region ImGearVectorEntityPolylineEx class definition

  /// <summary>This class is used to manage polylineex entity objects.</summary>
  public class ImGearVectorEntityPolylineEx : ImGearVectorEntity
  {
    internal ImGearVectorEntityPolylineEx (IntPtr handle) : base (handle)
    {
    }

    /// <summary>This method retrieves a polyline entity's count of polygons to outline in its vertcont.</summary>        
    public int ContourCount
    {
      get
      {
        int retval = 0;
        int ret = WrapperWindowsVector.get_polyex_contours (m_ptr, ref retval);

        return retval;
      }
    }

    /// <summary>This method sets the number of contours in a the specified vertcont, starting from the beginning.</summary>
    /// <param name="contour">Number of contours to add to the count.</param> 
    public void SetContour (int contour)
    {
      // The argument is passed straight to native code as the contour count for the vertex
      // container.
      int retval = WrapperWindowsVector.put_polyex_contours (m_ptr, contour);
    }

    /// <summary>This method retrieves the vertex container associated with a polyline entity.</summary>
    /// <returns>Returns a polylineex entity's vertex container.</returns>
    public ImGearVectorVertexCont GetVertexCont ()
    {
      IntPtr retval = IntPtr.Zero;
      WrapperWindowsVector.get_polyex_vertexcont (m_ptr, ref retval);

      if (retval == IntPtr.Zero)
        return null;

      return new ImGearVectorVertexCont (retval);
    }
  }

  #endregion

  #region ImGearVectorEntityEllipse class definition

  /// <summary>This class is used to manage ellipse entity objects.</summary>
  public class ImGearVectorEntityEllipse : ImGearVectorEntity
  {
    internal ImGearVectorEntityEllipse (IntPtr handle) : base (handle)
    {
    }

    /// <summary>This property gets/sets an ellipse entity's x-radius.</summary>        
    public float RadiusX
    {
      get
      {
        float radius = 0;
        WrapperWindowsVector.get_ellipse_radiusX (m_ptr, ref radius);

        return radius;
      }
      set
      {
        WrapperWindowsVector.put_ellipse_radiusX (m_ptr, value);
      }
    }

    /// <summary>This property gets/sets an ellipse entity's y-radius.</summary>        
    public float RadiusY
    {
      get
      {
        float radius = 0;
        int ret = WrapperWindowsVector.get_ellipse_radiusY (m_ptr, ref radius);

        return radius;
      }
      set
      {
        WrapperWindowsVector.put_ellipse_radiusY (m_ptr, value);
      }
    }
  }

  #endregion
}
