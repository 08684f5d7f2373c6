/*
 * Writes three steps of user profile 1 through an editor bound to an in-memory TreadmillService.
 * It then reads the profile header and uses the header's step count to read each step back,
 * printing every result.
 */
using System;
using Stubs;
using XDOP.schemas_galdevia_org.service;

var service = new TreadmillService("uuid:treadmill-1", TreadmillProfileEditor.CodeGeneratorServiceType);
var editor = new TreadmillProfileEditor(service);
// The handler is subscribed before LoadService, so both the start and the end notifications are
// printed.
editor.ServiceLoading += (serviceId, startLoading) => Console.WriteLine($"ServiceLoading: {serviceId}, startLoading={startLoading}");
editor.LoadService();
Console.WriteLine($"ServiceType: {editor.ServiceType}");
Console.WriteLine($"ServiceId: {editor.ServiceId}");
Console.WriteLine($"IsServiceOfType: {editor.IsServiceOfType(TreadmillProfileEditor.CodeGeneratorServiceType)}");

// Three steps of user profile 1: intervalType, interval, speed, accelIndex, grade.
editor.WriteUserProfileStep(1, 0, 0, 60, 4.0f, 1, 0.5f);
editor.WriteUserProfileStep(1, 1, 0, 120, 8.5f, 2, 2.0f);
editor.WriteUserProfileStep(1, 2, 0, 90, 6.0f, 1, 1.0f);

byte steps = 0, intervalType = 0, accelIndex = 0;
ushort intervalSum = 0, interval = 0;
float maxSpeed = 0, maxGrade = 0, speed = 0, grade = 0;
// TreadmillService should give steps 3 and intervalType 0, taken from step 0. It should also give
// intervalSum 60 + 120 + 90 = 270, maxSpeed 8.5 and maxGrade 2.0.
editor.GetProfileHeader(TreadmillService.UserProfileType, 1, ref steps, ref intervalType, ref intervalSum, ref maxSpeed, ref maxGrade);
Console.WriteLine($"Header: steps={steps}, intervalType={intervalType}, intervalSum={intervalSum}, maxSpeed={maxSpeed}, maxGrade={maxGrade}");
// Steps 0 to 2 were written without gaps, so the header count reaches each one. The tests show
// that reading a step never written throws.
for (byte step = 0; step < steps; step++)
{
    editor.ReadProfileStep(TreadmillService.UserProfileType, 1, step, ref intervalType, ref interval, ref speed, ref accelIndex, ref grade);
    Console.WriteLine($"Step {step}: intervalType={intervalType}, interval={interval}, speed={speed}, accelIndex={accelIndex}, grade={grade}");
}
