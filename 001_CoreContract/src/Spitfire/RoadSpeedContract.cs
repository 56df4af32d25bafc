/*
 * Holds a road's code, name, and forward and reverse speeds as a validating, bindable object.
 * While BothDirection is on, ReverseSpeed follows Speed: switching the flag on copies Speed
 * across, and every later Speed change is copied too. Switching the flag off leaves both values as
 * they are.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Core.Common.Mvvm;

namespace Core.Contract.Spitfire
{
    public class RoadSpeedContract : DataErrorInfoBase
    {
        private double? _reverseSpeed;
        private double? _speed;
        private bool _bothDirection;
        private int _code;
        private string _roadName;

        public RoadSpeedContract(double? speed, double? reverseSpeed)
        {
            _speed = speed;
            _reverseSpeed = reverseSpeed;
        }

        public int Code
        {
            get { return _code; }
            set
            {
                if (_code == value) return;
                _code = value;
                RaisePropertyChanged(nameof(Code));
            }
        }

        public string RoadName
        {
            get { return _roadName; }
            set
            {
                if (string.Equals(_roadName, value, StringComparison.Ordinal)) return;
                _roadName = value;
                RaisePropertyChanged(nameof(RoadName));
            }
        }

        public bool BothDirection
        {
            get { return _bothDirection; }
            set
            {
                if (_bothDirection == value) return;
                Set(ref _bothDirection, value);
                // The flag is stored before this call because MakeBothSpeedEqual reads the field.
                // With Speed at 50, turning the flag on sets ReverseSpeed to 50.
                MakeBothSpeedEqual();
                RaisePropertyChanged(nameof(BothDirection));
            }
        }

        /// <summary>
        ///     Gets and sets the forward speed for the road speed contract.
        /// </summary>
        [Required(ErrorMessage = "Speed is required")]
        public double? Speed
        {
            get { return _speed; }
            set
            {
                // Nullable comparison treats null as equal to null and null against a number as a
                // change, so clearing the speed is announced.
                if (Speed == value) return;
                Set(ref _speed, value);
                MakeBothSpeedEqual();
                RaisePropertyChanged(nameof(Speed));
            }
        }

        /// <summary>
        ///     Gets and sets the reverse speed for the road speed contract.
        /// </summary>
        [Required(ErrorMessage = "Speed is required")]
        public double? ReverseSpeed
        {
            get { return _reverseSpeed; }
            set
            {
                if (ReverseSpeed == value) return;
                Set(ref _reverseSpeed, value);
                RaisePropertyChanged(nameof(ReverseSpeed));
            }
        }

        /// <summary>
        ///     If both direction data is to be populated then this method is there to make the forward speed
        ///     and the reverse speed equal.
        /// </summary>
        private void MakeBothSpeedEqual()
        {
            // Copying through the property setter lets ReverseSpeed skip an equal value and raise
            // its own change. ReverseSpeed can still be set alone while the flag is on, until the
            // next Speed or flag change overwrites it.
            if (_bothDirection) ReverseSpeed = Speed;
        }
    }
}
