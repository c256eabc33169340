/*
 * Carries the details for adding a customer under a course (names, gender, mobile number, email
 * and date of birth) and has no logic of its own.
 */
using MvvmValidation;
using POSApp.Data.DataModels;
using System;

namespace POSApp
{
    public class AddCustomerRequestModel
    {
        public int CourseId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
        public DateTime DOB { get; set; }
    }
}
