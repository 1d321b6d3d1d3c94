/*
 * A moving box with position, size and velocity. Move advances it by a time step and lets gravity
 * change the vertical velocity. Overlap and DistanceTo compare two sprites. Object can hold a
 * Rectangle, but nothing here moves it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace MELTAREX.MELTAREX_Engine
{
    public partial class Sprite
    {
        /// <summary>
        /// The parameterless constructor copies this into each sprite's Gravity, and Game sets it
        /// to -28.
        /// </summary>
        public static double DefaultGravity;

        public bool Alive;
        public bool Grounded;
        public bool KeepOnScreen;
        public bool DontWrap;
        public double Top;
        public double Left;
        public double Width;
        public double Height;
        public double XVelocity;
        public double YVelocity;
        public double Gravity;

        public Rectangle Object;
        

        /// <summary>
        /// This constructor sets only position and velocity. Gravity and the flags keep their
        /// default values of 0 and false.
        /// </summary>
        public Sprite(double xPos, double yPos, double xVel, double yVel)
        {
            Left = xPos;
            Top = yPos;
            Width = 0;
            Height = 0;
            XVelocity = xVel;
            YVelocity = yVel;

        }

        public void Move(double elapsedTime)
        {
            // Move an image
            Top += YVelocity * elapsedTime;
            Left += XVelocity * elapsedTime;
            YVelocity += Gravity * elapsedTime;
        }

        public double MiddleX()
        {
            return Left + Width/2.0;
        }

        public double MiddleY()
        {
            return Top + Height/2.0;
        }

        // For quickly checking if sprites overlap:
        public bool Overlap(Sprite BeingChecked)
        {

            // The upper bounds are strict, so boxes whose edges only touch do not count as
            // overlapping; equal lower edges do.
            var xOverlap =
                (Left >= BeingChecked.Left && Left < BeingChecked.Left + BeingChecked.Width) ||
                (BeingChecked.Left > Left && BeingChecked.Left < Left + Width);

            var yOverlap =
              (Top >= BeingChecked.Top && Top < BeingChecked.Top + BeingChecked.Height) ||
              (BeingChecked.Top > Top && BeingChecked.Top < Top + Height);

            var result = xOverlap && yOverlap;

            // Every call writes a line to the debug output.
            System.Diagnostics.Debug.WriteLine("'" + BeingChecked.ToString() + "' Overlapping: " + Alive + ": " + xOverlap + ", " + yOverlap);

            return result;

            
        }


        // For checking distance between two sprites:
        public double DistanceTo(Sprite dest)
        {
            // The distance is measured between top-left corners, not centres.
            double dx = (Left - dest.Left);
            double dy = (Top - dest.Top);
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
