using System.Drawing;

namespace RenraRix.GameFramework
{
    /// <summary>
    /// An element of a screen's level: an area that draws its image, acts each frame and reports
    /// hits through hithandler.
    /// </summary>
    public class LevelElement
    {
        public delegate void HitHandler(object sender);
        /// <summary>
        /// Raised with the element when Checkhit finds a hit.
        /// </summary>
        public event HitHandler hithandler;

        /// <summary>
        /// The element's area on the screen.
        /// </summary>
        public Rectangle ElementPosition { get; set; }
        /// <summary>
        /// Drawn stretched into ElementPosition when set.
        /// </summary>
        public Bitmap ElementImage { get; set; }
        public bool Active { get; set; }

        public LevelElement(Rectangle dimensions)
        {
            ElementPosition = dimensions;
        }

        /// <summary>
        /// Puts the element's location at the point; its size stays.
        /// </summary>
        public void UpdatePosition(Point p)
        {
            ElementPosition = new Rectangle(p, ElementPosition.Size);
        }

        /// <summary>
        /// Moves the element by the vector.
        /// </summary>
        public void UpdatePositionByVector(Point v)
        {
            UpdatePosition(new Point(ElementPosition.X + v.X, ElementPosition.Y + v.Y));
        }

        public virtual void Draw(Graphics g)
        {
            if (ElementImage != null)
                g.DrawImage(ElementImage, ElementPosition, 0, 0, ElementImage.Width, ElementImage.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
        }

        public virtual void Act()
        {
        }

        /// <summary>
        /// Raises hithandler and answers true when the rectangle meets the element; Active is not
        /// looked at.
        /// </summary>
        public bool Checkhit(Rectangle r)
        {
            if (!ElementPosition.IntersectsWith(r))
                return false;
            if (hithandler != null)
                hithandler(this);
            return true;
        }
    }
}
