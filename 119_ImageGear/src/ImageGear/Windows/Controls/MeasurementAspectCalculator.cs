/*
 * Derives per-axis aspect numerators and denominators from a measurement unit's aspect and an
 * image resolution. Set MeasurementUnit and Resolution before calling Calculate, since the four
 * result properties stay 0 until it runs. The stored resolution is normalised to metres.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ImageGear.ART;
using ImageGear.Core;
using System.Windows.Ink;
using System.Windows;
using System.Windows.Controls;
using ImageGear.Display;

namespace ImageGear.Windows.Controls
{
   internal class MeasurementAspectCalculator
   {
      ImGearARTMeasurementUnit meas;
      ImGearResolution res;
      int numerX;
      int numerY;
      int denomX;
      int denomY;


      public MeasurementAspectCalculator()
      {
      }
      public int XNumerator
      {
         get { return numerX; }
      }
      public int YNumerator
      {
         get { return numerY; }
      }
      public int XDenominator
      {
         get { return denomX; }
      }
      public int YDenominator
      {
         get { return denomY; }
      }
      public ImGearARTMeasurementUnit MeasurementUnit
      {
         set { this.meas = value; }
      }
      public IImGearResolution Resolution
      {
         set
         {
            res.Units = value.Units;
            res.XNumerator = value.XNumerator;
            res.XDenominator = value.XDenominator;
            res.YNumerator = value.YNumerator;
            res.YDenominator = value.YDenominator;


            // When both numerators are zero, the resolution is treated as unknown and replaced
            // with 300 per inch on each axis.
            if (res.XNumerator == 0 && res.YNumerator == 0)
            {
               res.XNumerator = 300;
               res.YNumerator = 300;
               res.XDenominator = res.YDenominator = 1;
               res.Units = ImGearResolutionUnits.INCHES;
            }
            // An aspect ratio gives only a proportion, so Y is fixed at 300 per inch and X is
            // scaled by the ratio. For example, X 2/1 and Y 1/1 give 600000000/1000000, which is
            // 600 per inch.
            if (res.Units == ImGearResolutionUnits.ASPECT_RATIO)
            {
               res.XNumerator = (int)(300000000.0 * ((double)res.XNumerator / (double)res.XDenominator) / ((double)res.YNumerator / (double)res.YDenominator));
               res.XDenominator = 1000000;
               res.YNumerator = 300000000;
               res.YDenominator = 1000000;
               res.Units = ImGearResolutionUnits.INCHES;
            }

            res.ConvertUnits(ImGearResolutionUnits.METERS);
         }
      }
      public void Calculate()
      {
         // Both numerators take the aspect numerator. Each denominator multiplies the aspect
         // denominator by the resolution rounded to a whole number, so a resolution of 100/3 with
         // aspect denominator 2 rounds 33.33 to 33 and gives 66.
         this.numerX = this.numerY = meas.AspectNumerator;
         this.denomX = meas.AspectDenominator * (int)Math.Round((double)res.XNumerator / (double)res.XDenominator);
         this.denomY = meas.AspectDenominator * (int)Math.Round((double)res.YNumerator / (double)res.YDenominator);
      }
   }
}
