/*
 * A WPF DependencyObject with two dependency properties: an int A, defaulting to 1 and read
 * through E, and an MVC B, read through F. It also has a plain Level and a Next link that lets
 * instances form a chain. Assigning an LPC to G copies each value only where its V reports one,
 * and a null LPC is ignored.
 */
using System.Windows;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
  internal class VTC : DependencyObject
  {
    public static readonly DependencyProperty A = DependencyProperty.Register( WLD.B( 8715 ), typeof( int ), typeof( VTC ), new PropertyMetadata( 1 ) );

    /// <summary>
    /// The default MVC is created once at registration, so every VTC that has not set B returns
    /// that same instance from F.
    /// </summary>
    public static readonly DependencyProperty B = DependencyProperty.Register( WLD.B( 8736 ), typeof( MVC ), typeof( VTC ), new PropertyMetadata( new MVC() ) );
    private int level;

    private VTC next;

    public int E
    {
      get
      {
        return (int)GetValue( A );
      }
      set
      {
        SetValue( A, value );
      }
    }

    public MVC F
    {
      get
      {
        return (MVC)GetValue( B );
      }
      set
      {
        SetValue( B, value );
      }
    }

    public int Level
    {
      get
      {
        return level;
      }
      private set
      {
        level = value;
      }
    }

    public VTC Next
    {
      get
      {
        return next;
      }
      set
      {
        next = value;
      }
    }

    public LPC G
    {
      set
      {
        if ( value == null )
          return;
        int number = 1;
        if ( value.V( A, ref number ) )
        {
          E = number;
        }
        MVC format = null;
        if ( value.V( B, ref format ) )
        {
          F = format;
        }
      }
    }
  }
}
