using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Teldevex.Galrivik.BaseLayer.SerializationManagement;

namespace CurveFitting
{
    /// <summary>
    /// Abstract base class for curve fit functions
    /// </summary>
    [Serializable]
    public abstract class CurveFitFunctionBase : ICurveFitFunction, ISerializable, ICloneable
    {
        #region membervariables

        /// <summary>
        /// Kept in ascending X order by InsertPoint. Xdata, Ydata and the fits all read it in that
        /// order.
        /// </summary>
        private BindingList<PointD> _points;

        #endregion
        #region ICurveFitFunction members

        /// <summary>
        /// Gets the function type.
        /// </summary>
        /// <value>The function type.</value>
        public abstract FunctionType FunctionType { get; }
        #endregion
        /// <summary>
        /// Gets, sets autoupdate of the function.
        /// if set to true the function coefficient will be updated after new values to the points are add. 
        /// </summary>
        /// <value>autoupdate of the function</value>
        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Gets the x values.
        /// </summary>
        public double[] Xdata
        {
            // Builds a new array on each call in list order, so Xdata[i] and Ydata[i] always
            // belong to the same point.
            get { return _points.Select(p => p.X).ToArray(); }
        }

        /// <summary>
        /// Gets the y values.
        /// </summary>
        public double[] Ydata
        {
            get { return _points.Select(p => p.Y).ToArray(); }
        }


        /// <summary>
        /// Gets, sets the points.
        /// </summary>
        /// <value>the points.</value>
        public IList<PointD> Points
        {
            // Returns the live list. Changes made through it raise ListChanged, which refits when
            // AutoUpdate is on.
            get
            {
                return _points;
            }
            set
            {
                // Detach from the old list so later changes to it no longer refit this function.
                if (_points != null)
                    _points.ListChanged -= _points_ListChanged;
                // A new list is built rather than adopting value, so the incoming points are
                // sorted by X. The handler is attached first, so each insert raises ListChanged. A
                // null value throws in the foreach.
                _points = new BindingList<PointD>();
                _points.ListChanged += _points_ListChanged;
                foreach (PointD point in value)
                    InsertPoint(point);
            }
        }

        /// <summary>
        /// Constructs a new instance of the abstract CurveFitFunctionBase class and initializes it with values.
        /// </summary>
        /// <param name="points">the points.</param>
        /// <param name="initialize">if set to <c>true</c> [initialize] all variables in the inheriting classes.</param>
        protected CurveFitFunctionBase(IEnumerable<PointD> points, bool initialize = true)
        {
            // Null points is the deserialization path. No list is made here, and
            // ReadSerializationInfo creates it later.
            if (points != null)
            {
                _points = new BindingList<PointD>
                {
                    AllowEdit = true,
                    AllowNew = true,
                    AllowRemove = true
                };

                // Points are inserted before the handler is attached, so building the list does
                // not trigger a refit for each point.
                foreach (PointD point in points)
                    InsertPoint(point);

                _points.ListChanged += _points_ListChanged;

                // Subclasses that must set their own fields before the first fit pass false and
                // call Initialize themselves.
                if (initialize)
                    Initialize();
            }
            // Set last, so AutoUpdate is true after construction even when points was null.
            AutoUpdate = true;
        }

        /// <summary>
        /// Allow to initialize the function
        /// </summary>
        protected void Initialize()
        {
            UpdateFunctionCoefficients();
        }


        /// <summary> 
        /// Changes the coordinates of the point at specified indexposition.
        /// </summary>
        /// <param name="indexPosition">Index position of changed point</param>
        /// <param name="xy">new coordinates of the point at indexposition</param>
        public void ChangePoint(int indexPosition, PointD xy)
        {
            // Indices outside the list are ignored without raising an error.
            if (indexPosition >= 0 && indexPosition < Points.Count)
            {
                // Removing and then re-inserting places the point by its new X. Each step raises
                // ListChanged.
                _points.RemoveAt(indexPosition);
                InsertPoint(xy);
            }
        }

        private void InsertPoint(PointD point)
        {
            //Get index position for point insert
            int sortPosition = IndexWhenPointInserted(point);
            //Check if Index points to last position. Append point in that case, otherwise insert
            if (sortPosition == _points.Count)
                _points.Add(point);
            else _points.Insert(sortPosition, point);
        }

        private int IndexWhenPointInserted(PointD point)
        {
            int i = 0;
            // Linear scan for the first point whose X is not smaller. A point with an X equal to
            // an existing one goes in before it. Example: Xs 1, 3, 5 and a new X of 3 give index
            // 1.
            while (i < _points.Count && _points[i].X < point.X)
            {
                i++;
            }

            return i;
        }


        /// <summary>
        /// Update points when a point in the list is changed
        /// Perform change opertations only when AutoUpdate is turned on
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">event args</param>
        protected void _points_ListChanged(object sender, ListChangedEventArgs e)
        {
            // With AutoUpdate off, the coefficients stay at the last fit until
            // UpdateFunctionCoefficients is called.
            if (AutoUpdate)
            {
                // Update index position of point that is changed and update the function coefficients
                if (e.ListChangedType == ListChangedType.ItemChanged)
                {
                    // ItemChanged means a point was replaced in place, possibly with a new X.
                    // Re-inserting it restores the X order before the refit.
                    ChangePoint(e.NewIndex, _points[e.NewIndex]);
                    UpdateFunctionCoefficients();
                }
                else
                {
                    UpdateFunctionCoefficients();
                }
            }
        }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (var sw = SerializationWriter.GetWriter())
            {
                // The field order written here must match the order ReadSerializationInfo reads it
                // in.
                sw.Write(1); //Version
                sw.Write(AutoUpdate);
                sw.Write(Points.Count);
                foreach (PointD point in Points)
                    sw.WriteObject(point);
                sw.AddToInfo(info);
            }
        }

        /// <summary>
        /// Reads the serialization info.
        /// </summary>
        /// <param name="info">The info.</param>
        protected virtual void ReadSerializationInfo(SerializationInfo info)
        {
            using (var sr = SerializationReader.GetReader(info))
            {
                // Read so the stream position matches; the value itself is not checked.
                sr.ReadInt32(); //Version
                AutoUpdate = sr.ReadBoolean();
                int count = sr.ReadInt32();
                // Points are re-sorted as they are read. The handler is attached only afterwards,
                // so reading does not refit for each point.
                _points = new BindingList<PointD>();
                for (int i = 0; i < count; i++)
                {
                    InsertPoint((PointD)sr.ReadObject());
                }
                _points.ListChanged += _points_ListChanged;

            }
        }
        
        /// <summary>
        /// Clones the function.
        /// </summary>
        /// <returns>A cloned instance of the function</returns>
        public virtual object Clone()
        {
            // The clone gets new PointD instances, built from X and Y, in a separate list.
            var newPoints = new List<PointD>();
            foreach (var point in _points)
            {
                newPoints.Add(new PointD(point.X, point.Y));
            }
            // No degree is passed here, so a PolynomialRegression clone starts at degree 2.
            // PolynomialFunction.Clone sets Degree afterwards.
            var newFunc = CurveFitFunctionFactory.Create(FunctionType, newPoints);
            if (newFunc as CurveFitFunctionBase != null)
                ((CurveFitFunctionBase) newFunc).UpdateFunctionCoefficients();
            return newFunc;
        }


        /// <summary>
        /// Updates the function coefficients.
        /// </summary>
        public abstract void UpdateFunctionCoefficients();

        /// <summary>
        /// Gets the yvalue for given xvalue.
        /// </summary>
        /// <param name="x">The x value.</param>
        public abstract double GetYValue(double x);
    }
}
